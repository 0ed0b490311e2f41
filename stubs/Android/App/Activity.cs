// Stand-in for Android.App.Activity and Android.App.Application (Mono.Android). The host
// (AndroidHost) creates activities from intents and drives their lifecycle: OnCreate(null),
// OnStart, OnResume; OnPause, OnStop when another covers them; OnStart, OnResume when they come
// back; OnPause, OnStop, OnDestroy when they finish. SetContentView(int) inflates the app's layout
// file into the window's content frame.
using System;
using Android.Content;
using Android.Content.PM;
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

        public Intent Intent { get; set; }
        public Window Window => window ?? (window = new Window(this));
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public bool IsFinishing { get; internal set; }
        public string Title { get; set; }

        /// <summary>Where the activity is in its lifecycle (stand-in only).</summary>
        public ActivityState State { get; internal set; }

        public virtual void SetContentView(int layoutResID)
        {
            Window.Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Window.Content, true);
        }

        public void SetContentView(View view)
        {
            Window.Content.RemoveAllViews();
            Window.Content.AddView(view);
        }

        public View FindViewById(int id) => Window.Content.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => Window.Content.FindViewById<T>(id);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish() => AndroidHost.FinishActivity(this);

        /// <summary>Moves the activity to a lifecycle state, calling the one method that goes there (stand-in only).</summary>
        internal void Perform(ActivityState state)
        {
            State = state;
            switch (state)
            {
                case ActivityState.Created: OnCreate(null); break;
                case ActivityState.Started: OnStart(); break;
                case ActivityState.Resumed: OnResume(); break;
                case ActivityState.Paused: OnPause(); break;
                case ActivityState.Stopped: OnStop(); break;
                case ActivityState.Destroyed: OnDestroy(); break;
            }
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(this, intent, requestCode, this);

        public void RequestPermissions(string[] permissions, int requestCode) => AndroidHost.RequestPermissions(this, this, permissions, requestCode);

        /// <summary>Nothing is animated here.</summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        public override string ToString() => GetType().Name;
    }

    public class Application : ContextWrapper
    {
        protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        /// <summary>The running app (Application.Context in Xamarin).</summary>
        public static Context Context => AndroidHost.Application;

        public virtual void OnCreate()
        {
        }
    }
}
