// Stand-in for Android.App.Activity and Android.App.Application (Mono.Android). The host
// (AndroidHost) creates activities from intents and drives their lifecycle: OnCreate(null),
// OnStart, OnResume; OnPause, OnStop when another covers them; OnRestart, OnStart, OnResume when
// they come back; OnPause, OnStop, OnDestroy when they finish. SetContentView(int) inflates the
// app's layout file into the window's content frame. The base lifecycle methods report to the
// Application's IActivityLifecycleCallbacks as on a phone.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>Where an activity is in its lifecycle (stand-in only).</summary>
    public enum ActivityState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }

    public class Activity : ContextThemeWrapper
    {
        private Window window;
        private string title;

        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Intent Intent { get; set; }
        public Application Application => AndroidHost.Application;
        public Window Window => window ?? (window = new Window(this));
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed => State == ActivityState.Destroyed;
        public bool IsChangingConfigurations => false;
        public Activity Parent => null;
        public View CurrentFocus => Window.CurrentFocus;
        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }

        /// <summary>Where the activity is in its lifecycle (stand-in only).</summary>
        public ActivityState State { get; internal set; } = ActivityState.Initialized;

        /// <summary>The last pair given to OverridePendingTransition, as resource names (stand-in only).</summary>
        public string PendingTransition { get; private set; }

        internal Result ResultCode { get; private set; } = Result.Canceled;
        internal Intent ResultData { get; private set; }

        public string Title
        {
            get => title;
            set => title = value;
        }

        public Java.Lang.ICharSequence TitleFormatted
        {
            get => title == null ? null : new Java.Lang.String(title);
            set => title = value?.ToString();
        }

        public virtual void SetContentView(int layoutResID)
        {
            Window.Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Window.Content, true);
        }

        public virtual void SetContentView(View view)
        {
            Window.Content.RemoveAllViews();
            Window.Content.AddView(view);
        }

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            Window.Content.RemoveAllViews();
            Window.Content.AddView(view, @params);
        }

        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params) => Window.Content.AddView(view, @params);

        public View FindViewById(int id) => Window.Content.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => Window.Content.FindViewById<T>(id);

        public void SetTitle(int titleId) => Title = Resources.GetString(titleId);

        #region Lifecycle

        protected virtual void OnCreate(Bundle savedInstanceState) => AndroidHost.DispatchLifecycle(this, ActivityState.Created, savedInstanceState);

        protected virtual void OnPostCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart() => AndroidHost.DispatchLifecycle(this, ActivityState.Started, null);

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume() => AndroidHost.DispatchLifecycle(this, ActivityState.Resumed, null);

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause() => AndroidHost.DispatchLifecycle(this, ActivityState.Paused, null);

        protected virtual void OnStop() => AndroidHost.DispatchLifecycle(this, ActivityState.Stopped, null);

        protected virtual void OnDestroy() => AndroidHost.DispatchLifecycle(this, ActivityState.Destroyed, null);

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        public virtual void OnAttachedToWindow()
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish() => AndroidHost.FinishActivity(this);

        public void FinishAffinity() => AndroidHost.FinishAll();

        public void FinishAndRemoveTask() => Finish();

        public bool MoveTaskToBack(bool nonRoot) => true;

        public void Recreate()
        {
        }

        // Entry points for the host (and the MvvmCross half): the protected lifecycle methods.
        internal void PerformCreate(Bundle b) => OnCreate(b);
        internal void PerformPostCreate(Bundle b) => OnPostCreate(b);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() { OnResume(); OnPostResume(); }
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        #endregion

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(this, intent, requestCode, this);

        public virtual void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public void RequestPermissions(string[] permissions, int requestCode) => AndroidHost.RequestPermissions(this, this, permissions, requestCode);

        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                Looper.MainLooper.Post(action);
            }
        }

        public void RunOnUiThread(Java.Lang.IRunnable runnable) => RunOnUiThread(runnable.Run);

        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
            var table = AndroidHost.ResourceTable;
            PendingTransition = (enterAnim == 0 ? "none" : table?.EntryOf(enterAnim) ?? enterAnim.ToString()) + "/" + (exitAnim == 0 ? "none" : table?.EntryOf(exitAnim) ?? exitAnim.ToString());
        }

        public override string ToString() => GetType().Name;
    }

    public class Application : ContextWrapper
    {
        private readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
        }

        protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The running app (Application.Context in Xamarin).</summary>
        public static Context Context => AndroidHost.Application;

        public static System.Threading.SynchronizationContext SynchronizationContext => Looper.MainLooper;

        public override Context BaseContext => this;

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public virtual void OnLowMemory()
        {
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Remove(callback);

        internal IEnumerable<IActivityLifecycleCallbacks> LifecycleCallbacks => callbacks.ToArray();

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityDestroyed(Activity activity);
        }
    }
}
