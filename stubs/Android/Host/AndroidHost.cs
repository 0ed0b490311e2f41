// Stand-in only (no Android counterpart): the phone's side of the app, shared by the device
// console (stubs/AndroidDevice) and in-process tests.
//
// Start and stop
//   AndroidHost.Launch(Assembly app, string dataFolder = null, string resourcesFolder = null,
//                      string assetsFolder = null) -> Application
//     finds the app's [Application] class (an Android.App.Application subclass) and its
//     [Activity(MainLauncher = true)], creates the application (its (IntPtr, JniHandleOwnership)
//     constructor, else a parameterless one) and calls OnCreate, starts the launcher activity and
//     runs the looper until idle. dataFolder: the phone's storage for the app (shared_prefs/,
//     files/, cache/, sdcard/ ...); default $VELREREN_DEVICE_DATA, else <temp>/velreren-device; a
//     second run on the same folder starts with the same state. While the app runs, HOME points at
//     <data>/files, as the Personal folder of a phone's app is its files folder.
//     Resources: ResourceClass (set it first, or it is the type named in the app's
//     [assembly: ResourceDesigner], else the app's type named "Resource"); resourcesFolder and
//     assetsFolder default to Resources/ and Assets/ beside the app assembly, else those of the
//     project folder holding <AppAssemblyName>.csproj found upwards from the app assembly or the
//     current folder (006_VelreRenDroid/ in this repo). The app's AndroidManifest.xml there
//     (Properties/ or the project folder) gives the package name and version.
//   AndroidHost.Stop() finishes every activity, raises Stopping (the MvvmCross half resets its
//     singletons there) and forgets the app; Launch calls it when an app is running.
//
// Input (each does what the user's finger would, then runs the looper until idle and returns
// whether it got idle; a target that is not on the screen throws DeviceInputException):
//   Tap(viewIdOrText), TapItem(listId, number from 1), Type(viewIdOrText, text), Submit(view),
//   SelectNavigationItem(titleOrId), SelectTab(title), Swipe(view, SwipeDirection), Back(),
//   AnswerDialog(buttonText), Grant(), Deny(), Pick(path or null to cancel), SetNetwork(bool),
//   Navigate(webView, url), PageResource(webView, url), PageFileChooser(webView),
//   PagePermission(webView, resource), Wait(seconds).
// Views are found among the views on the screen: by id name (Resource.Id), else by shown text;
// "name#2" takes the second match.
//
// State: CurrentActivity, Activities, Dialogs, Toasts, StartedIntents, PendingPermission,
// PendingPicker, Errors (exceptions the app threw: a phone would have crashed), Log (Android.Util.Log),
// NetworkAvailable, DataFolder, ResourceTable, AppResources.
// DescribeScreen() renders the current screen as text (see ScreenWriter).
// The looper: Android.OS.Looper.MainLooper; RunUntilIdle(timeout) here uses IdleTimeout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum SwipeDirection
    {
        Left,
        Right,
        Up,
        Down,
    }

    /// <summary>A command the device could not carry out (no such view, nothing to answer ...).</summary>
    public class DeviceInputException : Exception
    {
        public DeviceInputException(string message) : base(message)
        {
        }
    }

    /// <summary>An intent the app started that no app activity handles (share, view, pick ...).</summary>
    public sealed class StartedIntent
    {
        internal StartedIntent(Intent intent, string from, int? requestCode)
        {
            Intent = intent;
            From = from;
            RequestCode = requestCode;
        }

        public Intent Intent { get; }
        public string From { get; }
        public int? RequestCode { get; }

        public string Describe()
        {
            var target = Intent.Target;
            string kind;
            switch (target.Action)
            {
                case Intent.ActionSend: kind = "share"; break;
                case Intent.ActionView: kind = "open"; break;
                case Intent.ActionDial:
                case Intent.ActionCall: kind = "call"; break;
                case Intent.ActionSendto: kind = "send to"; break;
                case Intent.ActionGetContent:
                case Intent.ActionPick:
                case Intent.ActionOpenDocument: kind = "pick"; break;
                case Android.Provider.MediaStore.ActionImageCapture: kind = "camera"; break;
                default: kind = "intent"; break;
            }
            return kind + ": " + Intent.Describe();
        }
    }

    /// <summary>A permission request or a picker waiting for the device's answer.</summary>
    public sealed class PendingRequest
    {
        internal PendingRequest(Activity activity, object target, int requestCode, string[] permissions, Intent intent)
        {
            Activity = activity;
            Target = target;
            RequestCode = requestCode;
            Permissions = permissions;
            Intent = intent;
        }

        public Activity Activity { get; }

        /// <summary>The activity or fragment that asked and gets the answer.</summary>
        public object Target { get; }
        public int RequestCode { get; }
        public string[] Permissions { get; }
        public Intent Intent { get; }

        public string Describe()
        {
            if (Permissions != null)
            {
                return "permission " + string.Join(", ", Permissions.Select(p => p.Substring(p.LastIndexOf('.') + 1))) + " (grant | deny)";
            }
            return "picker: " + Intent.Describe() + " (pick PATH | pick)";
        }
    }

    public static class AndroidHost
    {
        private sealed class ActivityRecord
        {
            public Activity Activity;
            public ActivityAttribute Attribute;
            public object ResultTarget;
            public int RequestCode;
            public Activity Caller;
        }

        private static readonly List<ActivityRecord> stack = new List<ActivityRecord>();
        private static readonly List<Dialog> dialogs = new List<Dialog>();
        private static readonly List<string> toasts = new List<string>();
        private static readonly List<StartedIntent> intents = new List<StartedIntent>();
        private static readonly List<Exception> errors = new List<Exception>();
        private static readonly List<string> log = new List<string>();
        private static readonly Dictionary<string, ISharedPreferences> preferences = new Dictionary<string, ISharedPreferences>();
        private static readonly HashSet<string> granted = new HashSet<string>();
        private static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();
        private static string previousHome;
        private static int shownToasts, shownIntents, shownErrors, shownLog;

        #region Settings and state

        public static Assembly AppAssembly { get; private set; }

        /// <summary>The app's generated Resource class; found by Launch when not set before.</summary>
        public static Type ResourceClass { get; set; }

        public static ResourceTable ResourceTable { get; private set; }
        public static Resources AppResources { get; private set; } = new Resources(new ResourceTable(null, null, null));
        public static Application Application { get; private set; }
        public static string DataFolder { get; private set; } = DefaultDataFolder;
        public static string PackageName { get; private set; } = "app";
        public static string VersionName { get; private set; } = "1.0";
        public static int VersionCode { get; private set; } = 1;

        /// <summary>The device's network switch (connectivity answers and web views follow it).</summary>
        public static bool NetworkAvailable { get; set; } = true;

        /// <summary>How long an input waits for the app to get idle.</summary>
        public static TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>Whether the last run of the looper got idle before IdleTimeout.</summary>
        public static bool LastRunIdle { get; private set; } = true;

        public static int ScreenWidth { get; set; } = 1080;
        public static int ScreenHeight { get; set; } = 1920;

        public static string DefaultDataFolder =>
            System.Environment.GetEnvironmentVariable("VELREREN_DEVICE_DATA") is string env && env.Length > 0
                ? env
                : Path.Combine(Path.GetTempPath(), "velreren-device");

        /// <summary>Raised by Stop before the app is forgotten.</summary>
        public static event Action Stopping;

        public static IReadOnlyList<Activity> Activities => stack.Select(r => r.Activity).ToList();

        /// <summary>The activity on top that is not finishing, or null when the app is closed.</summary>
        public static Activity CurrentActivity => stack.LastOrDefault(r => !r.Activity.IsFinishing)?.Activity;

        public static IReadOnlyList<Dialog> Dialogs => dialogs.Where(d => d.IsShowing).ToList();
        public static Dialog CurrentDialog => dialogs.LastOrDefault(d => d.IsShowing);
        public static IReadOnlyList<string> Toasts => toasts.ToList();
        public static IReadOnlyList<StartedIntent> StartedIntents => intents.ToList();
        public static IReadOnlyList<Exception> Errors => errors.ToList();
        public static IReadOnlyList<string> Log => log.ToList();
        public static PendingRequest PendingPermission { get; private set; }
        public static PendingRequest PendingPicker { get; private set; }

        /// <summary>The permissions granted so far (kept in the data folder).</summary>
        public static IReadOnlyCollection<string> GrantedPermissions => granted.ToList();

        #endregion

        #region Launch and stop

        public static Application Launch(Assembly app, string dataFolder = null, string resourcesFolder = null, string assetsFolder = null)
        {
            if (app == null)
            {
                throw new ArgumentNullException(nameof(app));
            }
            if (Application != null)
            {
                Stop();
            }
            AppAssembly = app;
            DataFolder = Path.GetFullPath(dataFolder ?? DefaultDataFolder);
            Directory.CreateDirectory(DataFolder);
            previousHome = System.Environment.GetEnvironmentVariable("HOME");
            System.Environment.SetEnvironmentVariable("HOME", AppFolder("files").Path);

            var appType = FindApplicationType(app);
            var launcher = FindLauncher(app);
            ResourceClass = ResourceClass ?? FindResourceClass(app, appType);
            var (res, assets, manifest) = LocateFolders(app, resourcesFolder, assetsFolder);
            ResourceTable = new ResourceTable(ResourceClass, res, assets);
            AppResources = new Resources(ResourceTable);
            ReadManifest(manifest, app);
            LoadGrants();
            NetworkAvailable = true;

            var looper = Looper.MainLooper;
            looper.Reset();
            looper.UnhandledException = RecordError;
            looper.IsWaitingForUser = () => CurrentDialog?.ButtonTexts.Count > 0 || PendingPermission != null || PendingPicker != null;

            OnLooper(() =>
            {
                var application = Create<Application>(appType);
                Application = application;
                application.OnCreate();
            });
            RunUntilIdle();
            OnLooper(() =>
            {
                var intent = new Intent(Application, launcher);
                intent.SetAction(Intent.ActionMain);
                intent.AddCategory(Intent.CategoryLauncher);
                intent.AddFlags(ActivityFlags.NewTask);
                StartActivity(Application, intent, null, null);
            });
            RunUntilIdle();
            return Application;
        }

        public static void Stop()
        {
            if (Application == null && stack.Count == 0)
            {
                return;
            }
            try
            {
                Stopping?.Invoke();
            }
            catch (Exception e)
            {
                RecordError(e);
            }
            OnLooper(() =>
            {
                for (int i = stack.Count - 1; i >= 0; i--)
                {
                    var a = stack[i].Activity;
                    a.IsFinishing = true;
                    Safe(() => Lifecycle(a, ActivityState.Destroyed));
                }
                Application?.OnTerminate();
            });
            stack.Clear();
            dialogs.Clear();
            toasts.Clear();
            intents.Clear();
            errors.Clear();
            log.Clear();
            preferences.Clear();
            services.Clear();
            granted.Clear();
            PendingPermission = null;
            PendingPicker = null;
            shownToasts = shownIntents = shownErrors = shownLog = 0;
            Looper.MainLooper.Reset();
            Application = null;
            AppAssembly = null;
            ResourceClass = null;
            System.Environment.SetEnvironmentVariable("HOME", previousHome);
        }

        private static T Create<T>(Type type) where T : class
        {
            var withHandle = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }, null);
            try
            {
                if (withHandle != null)
                {
                    return (T)withHandle.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer });
                }
                return (T)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static Type FindApplicationType(Assembly app)
        {
            var types = SafeTypes(app).Where(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            var marked = types.Where(t => t.GetCustomAttribute<ApplicationAttribute>() != null).ToList();
            var chosen = marked.Count > 0 ? marked : types;
            if (chosen.Count != 1)
            {
                throw new InvalidOperationException(chosen.Count == 0
                    ? app.GetName().Name + " has no [Application] class (a subclass of Android.App.Application)"
                    : app.GetName().Name + " has several Application classes: " + string.Join(", ", chosen.Select(t => t.FullName)));
            }
            return chosen[0];
        }

        private static Type FindLauncher(Assembly app)
        {
            var launchers = SafeTypes(app).Where(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true).ToList();
            if (launchers.Count != 1)
            {
                throw new InvalidOperationException(app.GetName().Name + (launchers.Count == 0 ? " has no [Activity(MainLauncher = true)]" : " has several MainLauncher activities"));
            }
            return launchers[0];
        }

        private static Type FindResourceClass(Assembly app, Type appType)
        {
            var designer = app.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
            if (designer != null && app.GetType(designer.FullName) is Type named)
            {
                return named;
            }
            var candidates = SafeTypes(app).Where(t => t.Name == "Resource" && t.IsClass && t.DeclaringType == null && t.GetNestedTypes().Length > 0).ToList();
            return candidates.OrderByDescending(t => appType.Namespace != null && t.Namespace != null && appType.Namespace.StartsWith(t.Namespace, StringComparison.Ordinal))
                .ThenByDescending(t => t.GetNestedTypes().Length)
                .FirstOrDefault();
        }

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static (string res, string assets, string manifest) LocateFolders(Assembly app, string res, string assets)
        {
            string project = null;
            if (res == null)
            {
                var name = app.GetName().Name;
                var starts = new[] { Path.GetDirectoryName(app.Location), AppContext.BaseDirectory, System.Environment.CurrentDirectory }
                    .Where(d => !string.IsNullOrEmpty(d)).Distinct().ToList();
                foreach (var dir in starts)
                {
                    if (Directory.Exists(Path.Combine(dir, "Resources", "layout")) || Directory.Exists(Path.Combine(dir, "Resources", "values")))
                    {
                        project = dir;
                        break;
                    }
                }
                for (int s = 0; project == null && s < starts.Count; s++)
                {
                    for (var d = new DirectoryInfo(starts[s]); d != null && project == null; d = d.Parent)
                    {
                        if (File.Exists(Path.Combine(d.FullName, name + ".csproj")))
                        {
                            project = d.FullName;
                            break;
                        }
                        try
                        {
                            foreach (var sub in d.GetDirectories())
                            {
                                if (File.Exists(Path.Combine(sub.FullName, name + ".csproj")))
                                {
                                    project = sub.FullName;
                                    break;
                                }
                            }
                        }
                        catch (UnauthorizedAccessException)
                        {
                        }
                    }
                }
                if (project != null)
                {
                    res = Path.Combine(project, "Resources");
                }
            }
            else
            {
                project = Path.GetDirectoryName(Path.GetFullPath(res));
            }
            if (assets == null && project != null)
            {
                assets = Path.Combine(project, "Assets");
            }
            string manifest = null;
            if (project != null)
            {
                manifest = new[] { Path.Combine(project, "Properties", "AndroidManifest.xml"), Path.Combine(project, "AndroidManifest.xml") }.FirstOrDefault(File.Exists);
            }
            return (res, assets, manifest);
        }

        private static void ReadManifest(string manifest, Assembly app)
        {
            PackageName = app.GetName().Name.ToLowerInvariant();
            VersionName = "1.0";
            VersionCode = 1;
            if (manifest == null)
            {
                return;
            }
            var root = XDocument.Load(manifest).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            PackageName = (string)root.Attribute("package") ?? PackageName;
            VersionName = (string)root.Attribute(android + "versionName") ?? VersionName;
            if (int.TryParse((string)root.Attribute(android + "versionCode"), out var code))
            {
                VersionCode = code;
            }
        }

        #endregion

        #region The looper

        /// <summary>Runs posted work until idle or IdleTimeout; false when the app was still busy.</summary>
        public static bool RunUntilIdle() => RunUntilIdle(IdleTimeout);

        public static bool RunUntilIdle(TimeSpan timeout)
        {
            LastRunIdle = Looper.MainLooper.RunUntilIdle(timeout);
            return LastRunIdle;
        }

        /// <summary>Runs an action as app code on the looper's thread; exceptions it throws are recorded.</summary>
        public static void OnLooper(Action action)
        {
            Looper.MainLooper.Run(() =>
            {
                try
                {
                    action();
                }
                catch (DeviceInputException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    RecordError(e);
                }
            });
        }

        private static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                RecordError(e);
            }
        }

        private static void RecordError(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null)
            {
                e = t.InnerException;
            }
            errors.Add(e);
            AddLog("E/AndroidRuntime: " + e);
        }

        internal static void AddLog(string line)
        {
            lock (log)
            {
                log.Add(line);
            }
        }

        #endregion

        #region Activities

        internal static void DispatchLifecycle(Activity activity, ActivityState state, Bundle bundle)
        {
            if (Application == null)
            {
                return;
            }
            foreach (var c in Application.LifecycleCallbacks)
            {
                switch (state)
                {
                    case ActivityState.Created: c.OnActivityCreated(activity, bundle); break;
                    case ActivityState.Started: c.OnActivityStarted(activity); break;
                    case ActivityState.Resumed: c.OnActivityResumed(activity); break;
                    case ActivityState.Paused: c.OnActivityPaused(activity); break;
                    case ActivityState.Stopped: c.OnActivityStopped(activity); break;
                    case ActivityState.Destroyed: c.OnActivityDestroyed(activity); break;
                }
            }
        }

        /// <summary>Moves an activity through its lifecycle to a state, one step at a time.</summary>
        private static void Lifecycle(Activity a, ActivityState target)
        {
            while (a.State != target)
            {
                switch (a.State)
                {
                    case ActivityState.Initialized:
                        a.State = ActivityState.Created;
                        a.PerformCreate(null);
                        break;
                    case ActivityState.Created:
                        if (target == ActivityState.Destroyed)
                        {
                            a.State = ActivityState.Destroyed;
                            a.PerformDestroy();
                            break;
                        }
                        a.State = ActivityState.Started;
                        a.PerformStart();
                        a.PerformPostCreate(null);
                        break;
                    case ActivityState.Started:
                        if (target == ActivityState.Stopped || target == ActivityState.Destroyed)
                        {
                            a.State = ActivityState.Stopped;
                            a.PerformStop();
                            break;
                        }
                        a.State = ActivityState.Resumed;
                        a.PerformResume();
                        break;
                    case ActivityState.Resumed:
                        a.State = ActivityState.Paused;
                        a.PerformPause();
                        break;
                    case ActivityState.Paused:
                        if (target == ActivityState.Resumed)
                        {
                            a.State = ActivityState.Resumed;
                            a.PerformResume();
                            break;
                        }
                        a.State = ActivityState.Stopped;
                        a.PerformStop();
                        break;
                    case ActivityState.Stopped:
                        if (target == ActivityState.Destroyed)
                        {
                            a.State = ActivityState.Destroyed;
                            a.PerformDestroy();
                            foreach (var d in dialogs.Where(d => d.Context == a).ToList())
                            {
                                d.Dismiss();
                            }
                            break;
                        }
                        a.State = ActivityState.Started;
                        a.PerformRestart();
                        a.PerformStart();
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>Context.StartActivity and StartActivityForResult end here.</summary>
        public static void StartActivity(Context from, Intent intent, int? requestCode, object resultTarget)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            var caller = from as Activity ?? (resultTarget as Android.Support.V4.App.Fragment)?.Activity ?? CurrentActivity;
            if (intent.Component == null)
            {
                StartExternal(caller, intent, requestCode, resultTarget);
                return;
            }
            if (!typeof(Activity).IsAssignableFrom(intent.Component) || intent.Component.IsAbstract)
            {
                throw new ActivityNotFoundException("Unable to find explicit activity class " + intent.Component.FullName);
            }
            Looper.MainLooper.Post(() => LaunchActivity(intent, requestCode, resultTarget, caller));
        }

        private static void LaunchActivity(Intent intent, int? requestCode, object resultTarget, Activity caller)
        {
            var previous = stack.LastOrDefault(r => !r.Activity.IsFinishing);
            var attribute = intent.Component.GetCustomAttribute<ActivityAttribute>();
            if (previous != null && previous.Activity.GetType() == intent.Component &&
                ((intent.Flags & ActivityFlags.SingleTop) != 0 || attribute?.LaunchMode == LaunchMode.SingleTop))
            {
                previous.Activity.PerformNewIntent(intent);
                return;
            }
            var activity = Create<Activity>(intent.Component);
            activity.Intent = intent;
            activity.AttachBase(Application);
            var record = new ActivityRecord
            {
                Activity = activity,
                Attribute = attribute,
                ResultTarget = requestCode.HasValue ? resultTarget : null,
                RequestCode = requestCode ?? -1,
                Caller = caller,
            };
            var others = stack.ToList();
            if (previous != null && previous.Activity.State == ActivityState.Resumed)
            {
                Lifecycle(previous.Activity, ActivityState.Paused);
            }
            stack.Add(record);
            Lifecycle(activity, ActivityState.Resumed);
            var clearTask = (intent.Flags & ActivityFlags.ClearTask) != 0 && (intent.Flags & ActivityFlags.NewTask) != 0;
            var clearTop = (intent.Flags & ActivityFlags.ClearTop) != 0;
            foreach (var other in others)
            {
                var a = other.Activity;
                if (a.State == ActivityState.Destroyed)
                {
                    continue;
                }
                if (clearTask || clearTop && a.GetType() == activity.GetType() || a.IsFinishing || other.Attribute?.NoHistory == true && other == previous)
                {
                    a.IsFinishing = true;
                    Lifecycle(a, ActivityState.Destroyed);
                    stack.Remove(other);
                }
                else if (other == previous)
                {
                    Lifecycle(a, ActivityState.Stopped);
                }
            }
        }

        /// <summary>Activity.Finish ends here: the activity goes on the looper, the one below comes back.</summary>
        public static void FinishActivity(Activity activity)
        {
            if (activity.IsFinishing)
            {
                return;
            }
            activity.IsFinishing = true;
            Looper.MainLooper.Post(() => CompleteFinish(activity));
        }

        internal static void FinishAll()
        {
            foreach (var r in stack.ToList())
            {
                FinishActivity(r.Activity);
            }
        }

        private static void CompleteFinish(Activity activity)
        {
            var record = stack.FirstOrDefault(r => r.Activity == activity);
            if (record == null || activity.State == ActivityState.Destroyed)
            {
                stack.Remove(record);
                return;
            }
            var wasOnTop = stack.LastOrDefault(r => r.Activity.State != ActivityState.Destroyed) == record;
            if (activity.State == ActivityState.Resumed)
            {
                Lifecycle(activity, ActivityState.Paused);
            }
            if (wasOnTop)
            {
                var below = stack.LastOrDefault(r => r != record && !r.Activity.IsFinishing);
                if (below != null)
                {
                    if (record.ResultTarget != null)
                    {
                        DeliverResult(record.ResultTarget, record.RequestCode, activity.ResultCode, activity.ResultData);
                    }
                    if (PendingPicker == null && PendingPermission == null)
                    {
                        Lifecycle(below.Activity, ActivityState.Resumed);
                    }
                }
            }
            Lifecycle(activity, ActivityState.Destroyed);
            stack.Remove(record);
        }

        private static void DeliverResult(object target, int requestCode, Result resultCode, Intent data)
        {
            switch (target)
            {
                case Android.Support.V4.App.Fragment fragment:
                    fragment.OnActivityResult(requestCode, resultCode, data);
                    break;
                case Activity activity:
                    activity.PerformActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        private static void StartExternal(Activity caller, Intent intent, int? requestCode, object resultTarget)
        {
            intents.Add(new StartedIntent(intent, caller?.GetType().Name, requestCode));
            var action = intent.Target.Action;
            var isPicker = action == Intent.ActionGetContent || action == Intent.ActionPick || action == Intent.ActionOpenDocument
                || action == Android.Provider.MediaStore.ActionImageCapture || action == Android.Provider.MediaStore.ActionVideoCapture;
            if (!requestCode.HasValue)
            {
                return;
            }
            if (isPicker)
            {
                PendingPicker = new PendingRequest(caller, resultTarget ?? caller, requestCode.Value, null, intent);
                Looper.MainLooper.Post(() =>
                {
                    if (caller != null && PendingPicker != null && (caller.State == ActivityState.Resumed || caller.State == ActivityState.Paused))
                    {
                        Lifecycle(caller, ActivityState.Stopped);
                    }
                });
            }
            else
            {
                Looper.MainLooper.Post(() => DeliverResult(resultTarget ?? caller, requestCode.Value, Result.Canceled, null));
            }
        }

        internal static void RecordIntent(Context from, Intent intent, string kind)
        {
            intents.Add(new StartedIntent(intent, (from as Activity)?.GetType().Name ?? kind, null));
        }

        #endregion

        #region Permissions

        public static bool IsPermissionGranted(string permission) => granted.Contains(permission);

        /// <summary>Activity/Fragment.RequestPermissions and ActivityCompat.RequestPermissions end here.</summary>
        public static void RequestPermissions(Activity activity, object target, string[] permissions, int requestCode)
        {
            permissions = permissions ?? new string[0];
            if (permissions.All(granted.Contains))
            {
                Looper.MainLooper.Post(() => DeliverPermissions(target, requestCode, permissions));
                return;
            }
            PendingPermission = new PendingRequest(activity, target, requestCode, permissions, null);
            Looper.MainLooper.Post(() =>
            {
                if (activity != null && PendingPermission != null && activity.State == ActivityState.Resumed)
                {
                    Lifecycle(activity, ActivityState.Paused);
                }
            });
        }

        private static void DeliverPermissions(object target, int requestCode, string[] permissions)
        {
            var results = permissions.Select(p => granted.Contains(p) ? Permission.Granted : Permission.Denied).ToArray();
            switch (target)
            {
                case Android.Support.V4.App.Fragment fragment:
                    fragment.OnRequestPermissionsResult(requestCode, permissions, results);
                    break;
                case Activity activity:
                    activity.OnRequestPermissionsResult(requestCode, permissions, results);
                    break;
            }
        }

        private static string GrantsFile => Path.Combine(DataFolder, "device", "permissions.json");

        private static void LoadGrants()
        {
            granted.Clear();
            if (File.Exists(GrantsFile))
            {
                foreach (var p in JsonSerializer.Deserialize<string[]>(File.ReadAllText(GrantsFile)) ?? new string[0])
                {
                    granted.Add(p);
                }
            }
        }

        private static void SaveGrants()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(GrantsFile));
            File.WriteAllText(GrantsFile, JsonSerializer.Serialize(granted.OrderBy(p => p, StringComparer.Ordinal).ToArray()));
        }

        #endregion

        #region Services, dialogs, toasts, storage

        internal static Java.Lang.Object GetSystemService(Context context, string name)
        {
            switch (name)
            {
                case Context.LayoutInflaterService:
                    return new LayoutInflater(context);
                case Context.ConnectivityService:
                case Context.InputMethodService:
                case Context.ClipboardService:
                    if (!services.TryGetValue(name, out var service))
                    {
                        service = name == Context.ConnectivityService ? new Android.Net.ConnectivityManager()
                            : name == Context.InputMethodService ? new Android.Views.InputMethods.InputMethodManager()
                            : (Java.Lang.Object)new ClipboardManager();
                        services[name] = service;
                    }
                    return service;
                default:
                    return null;
            }
        }

        internal static void ShowDialog(Dialog dialog)
        {
            dialogs.Remove(dialog);
            dialogs.Add(dialog);
        }

        internal static void RemoveDialog(Dialog dialog) => dialogs.Remove(dialog);

        internal static void AddToast(string text) => toasts.Add(text ?? string.Empty);

        /// <summary>A folder of the app's storage inside the data folder (made if missing).</summary>
        public static Java.IO.File AppFolder(string relative)
        {
            var path = Path.Combine(DataFolder, relative);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public static ISharedPreferences Preferences(string name)
        {
            if (!preferences.TryGetValue(name, out var p))
            {
                p = new JsonSharedPreferences(Path.Combine(DataFolder, "shared_prefs", name + ".json"));
                preferences[name] = p;
            }
            return p;
        }

        #endregion

        #region Input

        /// <summary>Taps a view found by id name or shown text.</summary>
        public static bool Tap(string view)
        {
            var v = FindView(view);
            return Input(() => Touch(v));
        }

        /// <summary>Taps a view.</summary>
        public static bool Tap(View view) => Input(() => Touch(view));

        /// <summary>Taps item number (from 1) of a list (RecyclerView, ListView, Spinner ...) found by id name.</summary>
        public static bool TapItem(string list, int number)
        {
            var v = FindView(list);
            if (!(v is IItemList items))
            {
                throw new DeviceInputException(list + " is a " + v.GetType().Name + ", not a list");
            }
            if (number < 1 || number > items.ItemCount)
            {
                throw new DeviceInputException(list + " has " + items.ItemCount + " items, no item " + number);
            }
            return Input(() => items.TapItem(number - 1));
        }

        /// <summary>Types text into a text field or search box (its text becomes the given text).</summary>
        public static bool Type(string view, string text)
        {
            var v = FindView(view);
            if (v is Android.Support.Design.Widget.TextInputLayout til && til.EditText != null)
            {
                v = til.EditText;
            }
            switch (v)
            {
                case Android.Support.V7.Widget.SearchView search:
                    return Input(() =>
                    {
                        search.RequestFocus();
                        search.SetQuery(text, false);
                    });
                case EditText edit:
                    if (!edit.Enabled)
                    {
                        throw new DeviceInputException(view + " is disabled");
                    }
                    return Input(() =>
                    {
                        edit.RequestFocus();
                        edit.Text = text;
                        edit.SetSelection(text.Length);
                    });
                default:
                    throw new DeviceInputException(view + " is a " + v.GetType().Name + ": nothing can be typed into it");
            }
        }

        /// <summary>Presses the keyboard's action key in a text field or search box.</summary>
        public static bool Submit(string view)
        {
            var v = FindView(view);
            switch (v)
            {
                case Android.Support.V7.Widget.SearchView search:
                    return Input(() => search.SetQuery(search.Query, true));
                case TextView text:
                    return Input(() => text.OnEditorAction(text.ImeOptions == Android.Views.InputMethods.ImeAction.Unspecified ? Android.Views.InputMethods.ImeAction.Done : text.ImeOptions));
                default:
                    throw new DeviceInputException(view + " is a " + v.GetType().Name + ", not a text field");
            }
        }

        /// <summary>Selects a bottom-navigation item by its title or id name.</summary>
        public static bool SelectNavigationItem(string titleOrId)
        {
            var items = ScreenViews().OfType<Android.Support.Design.Internal.BottomNavigationItemView>().ToList();
            if (items.Count == 0)
            {
                throw new DeviceInputException("no bottom navigation is on the screen" + DialogHint);
            }
            var item = items.FirstOrDefault(i => i.IdName == titleOrId)
                ?? items.FirstOrDefault(i => string.Equals(i.ShownText?.Trim(), titleOrId.Trim(), StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(i => string.Equals(i.IdName, titleOrId, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                throw new DeviceInputException("no bottom-navigation item \"" + titleOrId + "\"; there are: " + string.Join(", ", items.Select(i => i.ShownText + " (" + i.IdName + ")")));
            }
            return Input(() => Touch(item));
        }

        /// <summary>Selects a tab by its title.</summary>
        public static bool SelectTab(string title)
        {
            var tabs = ScreenViews().OfType<Android.Support.Design.Widget.TabLayout.TabView>().ToList();
            if (tabs.Count == 0)
            {
                throw new DeviceInputException("no tabs are on the screen" + DialogHint);
            }
            var tab = tabs.FirstOrDefault(t => string.Equals(t.ShownText?.Trim(), title.Trim(), StringComparison.OrdinalIgnoreCase));
            if (tab == null)
            {
                throw new DeviceInputException("no tab \"" + title + "\"; there are: " + string.Join(", ", tabs.Select(t => t.ShownText)));
            }
            return Input(() => Touch(tab));
        }

        /// <summary>Swipes over a view: the finger moves the given way across it.</summary>
        public static bool Swipe(string view, SwipeDirection direction)
        {
            var v = FindView(view);
            return Input(() => Gesture(v, direction));
        }

        /// <summary>The back key: closes a dialog, cancels a waiting picker or permission, else the activity's OnBackPressed.</summary>
        public static bool Back()
        {
            if (CurrentDialog == null && PendingPicker == null && PendingPermission == null && CurrentActivity == null)
            {
                throw new DeviceInputException("the app is closed");
            }
            return Input(() =>
            {
                var dialog = CurrentDialog;
                if (dialog != null)
                {
                    if (dialog.Cancelable)
                    {
                        dialog.Cancel();
                    }
                    return;
                }
                if (PendingPicker != null)
                {
                    AnswerPicker(null);
                    return;
                }
                if (PendingPermission != null)
                {
                    AnswerPermission(false);
                    return;
                }
                CurrentActivity?.OnBackPressed();
            });
        }

        /// <summary>Presses the open dialog's button (or list item) with this text.</summary>
        public static bool AnswerDialog(string buttonText)
        {
            var dialog = CurrentDialog ?? throw new DeviceInputException("no dialog is open");
            if (!dialog.ButtonTexts.Any(b => string.Equals(b?.Trim(), buttonText.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                throw new DeviceInputException("the dialog has no button \"" + buttonText + "\"; it has: " + string.Join(", ", dialog.ButtonTexts.Select(b => "[" + b + "]")));
            }
            return Input(() => dialog.Answer(buttonText));
        }

        public static bool Grant() => AnswerPermissionInput(true);

        public static bool Deny() => AnswerPermissionInput(false);

        private static bool AnswerPermissionInput(bool grant)
        {
            if (PendingPermission == null)
            {
                throw new DeviceInputException("no permission request is waiting");
            }
            return Input(() => AnswerPermission(grant));
        }

        private static void AnswerPermission(bool grant)
        {
            var p = PendingPermission;
            PendingPermission = null;
            if (grant)
            {
                foreach (var permission in p.Permissions)
                {
                    granted.Add(permission);
                }
                SaveGrants();
            }
            DeliverPermissions(p.Target, p.RequestCode, p.Permissions);
            if (p.Activity != null && p.Activity.State == ActivityState.Paused && p.Activity == CurrentActivity)
            {
                Lifecycle(p.Activity, ActivityState.Resumed);
            }
        }

        /// <summary>Answers the waiting picker with a file on the host; null cancels it.</summary>
        public static bool Pick(string path)
        {
            if (PendingPicker == null)
            {
                throw new DeviceInputException("no picker is waiting for a file");
            }
            string full = null;
            if (path != null)
            {
                full = Path.GetFullPath(path);
                if (!File.Exists(full))
                {
                    throw new DeviceInputException("no such file: " + full);
                }
            }
            return Input(() => AnswerPicker(full));
        }

        private static void AnswerPicker(string path)
        {
            var p = PendingPicker;
            PendingPicker = null;
            Result result = Result.Canceled;
            Intent data = null;
            if (path != null)
            {
                result = Result.Ok;
                var target = p.Intent.Target;
                if (target.Action == Android.Provider.MediaStore.ActionImageCapture || target.Action == Android.Provider.MediaStore.ActionVideoCapture)
                {
                    if (target.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) is Android.Net.Uri output && output.LocalPath != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(output.LocalPath));
                        File.Copy(path, output.LocalPath, true);
                    }
                    else
                    {
                        data = new Intent();
                        data.PutExtra("data", Android.Graphics.BitmapFactory.DecodeFile(path));
                    }
                }
                else
                {
                    data = new Intent();
                    data.SetData(Android.Net.Uri.FromFile(new Java.IO.File(path)));
                }
            }
            DeliverResult(p.Target, p.RequestCode, result, data);
            if (p.Activity != null && p.Activity == CurrentActivity && p.Activity.State != ActivityState.Destroyed)
            {
                Lifecycle(p.Activity, ActivityState.Resumed);
            }
        }

        /// <summary>Switches the device's network off or on.</summary>
        public static bool SetNetwork(bool on) => Input(() => NetworkAvailable = on);

        /// <summary>The page in a web view follows a link or redirect to url.</summary>
        public static bool Navigate(string webView, string url)
        {
            var w = FindWebView(webView);
            return Input(() => w.NavigateFromPage(url));
        }

        /// <summary>The page in a web view loads a resource (OnLoadResource).</summary>
        public static bool PageResource(string webView, string url)
        {
            var w = FindWebView(webView);
            return Input(() => w.LoadResourceFromPage(url));
        }

        /// <summary>The page in a web view asks for a file (OnShowFileChooser).</summary>
        public static bool PageFileChooser(string webView)
        {
            var w = FindWebView(webView);
            return Input(() => w.ShowFileChooserFromPage(null));
        }

        /// <summary>The page in a web view asks for the microphone ("audio") or camera ("video").</summary>
        public static bool PagePermission(string webView, string resource)
        {
            var w = FindWebView(webView);
            var r = resource == "video" || resource == "camera" ? Android.Webkit.PermissionRequest.ResourceVideoCapture : Android.Webkit.PermissionRequest.ResourceAudioCapture;
            return Input(() => w.AskPermissionFromPage(r));
        }

        /// <summary>Lets the app run for a while (timers, downloads), then until idle.</summary>
        public static bool Wait(double seconds)
        {
            var until = DateTime.UtcNow + TimeSpan.FromSeconds(seconds);
            while (DateTime.UtcNow < until)
            {
                Looper.MainLooper.RunUntilIdle(until - DateTime.UtcNow);
                System.Threading.Thread.Sleep(20);
            }
            return RunUntilIdle();
        }

        private static Android.Webkit.WebView FindWebView(string name)
        {
            var v = FindView(name);
            return v as Android.Webkit.WebView ?? throw new DeviceInputException(name + " is a " + v.GetType().Name + ", not a web view");
        }

        private static bool Input(Action action)
        {
            if (Application == null)
            {
                throw new DeviceInputException("no app is running: call Launch first");
            }
            OnLooper(action);
            return RunUntilIdle();
        }

        #endregion

        #region Finding views and gestures

        /// <summary>The roots of what is on the screen: the open dialog's content, else the current activity's.</summary>
        public static IEnumerable<View> ScreenRoots()
        {
            var dialog = CurrentDialog;
            if (dialog != null)
            {
                return dialog.CustomContent != null ? new[] { dialog.CustomContent } : new View[0];
            }
            var activity = CurrentActivity;
            return activity == null ? new View[0] : new[] { (View)activity.Window.Content };
        }

        /// <summary>The views on the screen, in tree order.</summary>
        public static IEnumerable<View> ScreenViews()
        {
            foreach (var root in ScreenRoots())
            {
                foreach (var v in Visible(root))
                {
                    yield return v;
                }
            }
        }

        private static IEnumerable<View> Visible(View v)
        {
            if (!v.IsOnScreen)
            {
                yield break;
            }
            yield return v;
            foreach (var child in v.ScreenChildren.ToList())
            {
                foreach (var x in Visible(child))
                {
                    yield return x;
                }
            }
        }

        private static string DialogHint => CurrentDialog != null ? " (a dialog is open: " + CurrentDialog.DescribeDialog() + "; answer it or press back)" : string.Empty;

        /// <summary>A view on the screen by id name, else by shown text ("name#2": the second match).</summary>
        public static View FindView(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new DeviceInputException("which view?");
            }
            var index = 1;
            var hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out var n) && n > 0)
            {
                index = n;
                name = name.Substring(0, hash);
            }
            var views = ScreenViews().ToList();
            var matches = views.Where(v => v.IdName == name).ToList();
            if (matches.Count == 0)
            {
                matches = views.Where(v => string.Equals(v.IdName, name, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            if (matches.Count == 0)
            {
                matches = views.Where(v => string.Equals(v.ShownText?.Trim(), name.Trim(), StringComparison.OrdinalIgnoreCase)
                    || string.Equals(v.ContentDescription?.Trim(), name.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
            }
            if (matches.Count >= index)
            {
                return matches[index - 1];
            }
            var hidden = ScreenRoots().SelectMany(r => r.SelfAndDescendants()).FirstOrDefault(v => v.IdName == name);
            if (hidden != null)
            {
                throw new DeviceInputException(name + " is not on the screen (" + (hidden.IsShown ? "moved off or inside a hidden page" : "hidden") + ")" + DialogHint);
            }
            throw new DeviceInputException("no view \"" + name + "\" is on the screen" + (matches.Count > 0 ? " (only " + matches.Count + " match)" : string.Empty) + DialogHint);
        }

        /// <summary>A tap on a view: touch down and up where it is, through its parents as on a phone.</summary>
        public static void Touch(View view) => Dispatch(view, 0, 0);

        private static void Gesture(View view, SwipeDirection direction)
        {
            switch (direction)
            {
                case SwipeDirection.Left: Dispatch(view, -800, 0); break;
                case SwipeDirection.Right: Dispatch(view, 800, 0); break;
                case SwipeDirection.Up: Dispatch(view, 0, -1200); break;
                default: Dispatch(view, 0, 1200); break;
            }
        }

        private static void Dispatch(View target, float dx, float dy)
        {
            var path = new List<View>();
            for (var v = target; v != null; v = v.Parent as View)
            {
                path.Insert(0, v);
            }
            float x0 = dx < 0 ? 940 : dx > 0 ? 140 : 540;
            float y0 = dy < 0 ? 1600 : dy > 0 ? 300 : 960;
            var events = new List<MotionEvent> { MotionEvent.Obtain(0, 0, MotionEventActions.Down, x0, y0, MetaKeyStates.None) };
            if (dx != 0 || dy != 0)
            {
                for (int i = 1; i <= 3; i++)
                {
                    events.Add(MotionEvent.Obtain(0, i * 30, MotionEventActions.Move, x0 + dx * i / 3, y0 + dy * i / 3, MetaKeyStates.None));
                }
            }
            events.Add(MotionEvent.Obtain(0, dx != 0 || dy != 0 ? 100 : 60, MotionEventActions.Up, x0 + dx, y0 + dy, MetaKeyStates.None));

            foreach (var vg in path.OfType<ViewGroup>())
            {
                vg.RequestDisallowInterceptTouchEventSilently(false);
            }
            View handler = null;
            var down = events[0];
            for (int i = 0; i < path.Count - 1 && handler == null; i++)
            {
                if (path[i] is ViewGroup vg && vg.OnInterceptTouchEvent(down))
                {
                    handler = vg;
                    vg.DispatchTouchEvent(down);
                }
            }
            if (handler == null)
            {
                for (int i = path.Count - 1; i >= 0; i--)
                {
                    if (path[i].DispatchTouchEvent(down))
                    {
                        handler = path[i];
                        break;
                    }
                }
            }
            if (handler == null)
            {
                return;
            }
            foreach (var e in events.Skip(1))
            {
                var handlerIndex = path.IndexOf(handler);
                for (int i = 0; i < handlerIndex; i++)
                {
                    if (path[i] is ViewGroup vg && !vg.DisallowIntercept && vg.OnInterceptTouchEvent(e))
                    {
                        handler.DispatchTouchEvent(e.WithAction(MotionEventActions.Cancel));
                        handler = vg;
                        break;
                    }
                }
                handler.DispatchTouchEvent(e);
            }
        }

        #endregion

        #region The screen

        /// <summary>The screen as text; toasts, intents, errors and log lines are shown once.</summary>
        public static string DescribeScreen()
        {
            var text = ScreenWriter.Write(toasts.Skip(shownToasts).ToList(), intents.Skip(shownIntents).ToList(), errors.Skip(shownErrors).ToList());
            shownToasts = toasts.Count;
            shownIntents = intents.Count;
            shownErrors = errors.Count;
            return text;
        }

        /// <summary>The log lines written since the last call.</summary>
        public static IReadOnlyList<string> NewLogLines()
        {
            lock (log)
            {
                var lines = log.Skip(shownLog).ToList();
                shownLog = log.Count;
                return lines;
            }
        }

        #endregion
    }
}
