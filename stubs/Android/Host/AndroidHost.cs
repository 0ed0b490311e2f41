// Stand-in only (no Android counterpart): the phone's side of the app, shared by the device
// console (stubs/AndroidDevice) and in-process tests.
//
// Launch(Assembly app, string dataFolder = null, string resourcesFolder = null, string assetsFolder = null)
//   creates the app's Application subclass (its (IntPtr, JniHandleOwnership) constructor) and
//   calls OnCreate, starts its [Activity(MainLauncher = true)] and runs the looper until idle.
//   dataFolder: the phone's storage for the app (shared_prefs/, files/ ...); default
//   $VELREREN_DEVICE_DATA, else <temp>/velreren-device; a second run on the same folder starts
//   with the same state. While the app runs, HOME points at <data>/files, as the Personal folder
//   of a phone's app is its files folder. The resources are the app's type named Resource and the
//   Resources/ and Assets/ folders of the project holding <AppAssemblyName>.csproj, found upwards
//   from the app assembly or the current folder (VelreRen.Droid/ in this repo).
// Stop() finishes every activity and forgets the app; Launch calls it when an app is running.
//
// Input (each does what the user's finger would, then runs the looper until idle and returns
// whether it got idle; a target that is not on the screen throws DeviceInputException):
//   Tap, TapItem, Type, Submit, SelectNavigationItem, SelectTab, Swipe, Back, AnswerDialog, Grant,
//   Deny, Pick, SetNetwork, Navigate, PageResource, PageFileChooser, PagePermission, Wait.
// Views are found among the views on the screen: by id name (Resource.Id), else by shown text;
// "name#2" takes the second match. DescribeScreen() renders the screen as text (ScreenWriter).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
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
        internal StartedIntent(Intent intent, string from)
        {
            Intent = intent;
            From = from;
        }

        public Intent Intent { get; }
        public string From { get; }

        public string Describe()
        {
            switch (Intent.Target.Action)
            {
                case Intent.ActionSend: return "share: " + Intent.Describe();
                case Intent.ActionView: return "open: " + Intent.Describe();
                case Intent.ActionGetContent: return "pick: " + Intent.Describe();
                case Android.Provider.MediaStore.ActionImageCapture: return "camera: " + Intent.Describe();
                default: return "intent: " + Intent.Describe();
            }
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

        public string Describe() => Permissions != null
            ? "permission " + string.Join(", ", Permissions.Select(p => p.Substring(p.LastIndexOf('.') + 1))) + " (grant | deny)"
            : "picker: " + Intent.Describe() + " (pick PATH | pick)";
    }

    public static class AndroidHost
    {
        private sealed class ActivityRecord
        {
            public Activity Activity;
            public bool NoHistory;
            public object ResultTarget;
            public int RequestCode;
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

        public static ResourceTable ResourceTable { get; private set; }
        public static Resources AppResources { get; private set; } = new Resources(new ResourceTable(null, null, null));
        public static Application Application { get; private set; }
        public static string DataFolder { get; private set; }

        /// <summary>The device's network switch (connectivity answers and web views follow it).</summary>
        public static bool NetworkAvailable { get; set; } = true;

        /// <summary>How long an input waits for the app to get idle.</summary>
        public static TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>Whether the last run of the looper got idle before IdleTimeout.</summary>
        public static bool LastRunIdle { get; private set; } = true;

        public const int ScreenWidth = 1080;
        public const int ScreenHeight = 1920;

        /// <summary>The activity on top that is not finishing, or null when the app is closed.</summary>
        public static Activity CurrentActivity => stack.LastOrDefault(r => !r.Activity.IsFinishing)?.Activity;

        public static IReadOnlyList<Dialog> Dialogs => dialogs.ToList();
        public static Dialog CurrentDialog => dialogs.LastOrDefault();
        public static IReadOnlyList<StartedIntent> StartedIntents => intents.ToList();
        public static IReadOnlyList<Exception> Errors => errors.ToList();
        public static PendingRequest PendingPermission { get; private set; }
        public static PendingRequest PendingPicker { get; private set; }

        #endregion

        #region Launch and stop

        public static Application Launch(Assembly app, string dataFolder = null, string resourcesFolder = null, string assetsFolder = null)
        {
            Stop();
            var env = System.Environment.GetEnvironmentVariable("VELREREN_DEVICE_DATA");
            DataFolder = Path.GetFullPath(dataFolder ?? (string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "velreren-device") : env));
            Directory.CreateDirectory(DataFolder);
            previousHome = System.Environment.GetEnvironmentVariable("HOME");
            System.Environment.SetEnvironmentVariable("HOME", AppFolder("files").Path);

            var types = SafeTypes(app).ToList();
            var appType = types.Single(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            var launcher = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var project = resourcesFolder == null ? FindProject(app) : Path.GetDirectoryName(Path.GetFullPath(resourcesFolder));
            ResourceTable = new ResourceTable(types.FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null),
                resourcesFolder ?? Path.Combine(project ?? ".", "Resources"), assetsFolder ?? Path.Combine(project ?? ".", "Assets"));
            AppResources = new Resources(ResourceTable);
            var grants = Path.Combine(DataFolder, "device", "permissions.json");
            granted.UnionWith(File.Exists(grants) ? JsonSerializer.Deserialize<string[]>(File.ReadAllText(grants)) : new string[0]);
            NetworkAvailable = true;

            var looper = Looper.MainLooper;
            looper.Reset();
            looper.UnhandledException = RecordError;
            looper.IsWaitingForUser = () => CurrentDialog != null || PendingPermission != null || PendingPicker != null;

            OnLooper(() =>
            {
                Application = (Application)appType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }, null)
                    .Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer });
                Application.OnCreate();
            });
            RunUntilIdle();
            OnLooper(() => StartActivity(Application, new Intent(Application, launcher).AddFlags(ActivityFlags.NewTask), null, null));
            RunUntilIdle();
            return Application;
        }

        public static void Stop()
        {
            if (Application == null && stack.Count == 0)
            {
                return;
            }
            OnLooper(() =>
            {
                foreach (var r in Enumerable.Reverse(stack.ToList()))
                {
                    r.Activity.IsFinishing = true;
                    Safe(() => Lifecycle(r.Activity, ActivityState.Destroyed));
                }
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
            System.Environment.SetEnvironmentVariable("HOME", previousHome);
        }

        /// <summary>The folder holding AppAssemblyName.csproj (or a folder beside one), upwards from the app or the current folder.</summary>
        private static string FindProject(Assembly app)
        {
            var file = app.GetName().Name + ".csproj";
            foreach (var start in new[] { Path.GetDirectoryName(app.Location), System.Environment.CurrentDirectory })
            {
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var found = d.EnumerateFiles(file).Concat(d.EnumerateDirectories("*", new EnumerationOptions()).SelectMany(s => s.EnumerateFiles(file, new EnumerationOptions()))).FirstOrDefault();
                    if (found != null)
                    {
                        return found.DirectoryName;
                    }
                }
            }
            return null;
        }

        internal static IEnumerable<Type> SafeTypes(Assembly assembly)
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

        #endregion

        #region The looper

        /// <summary>Runs posted work until idle or IdleTimeout; false when the app was still busy.</summary>
        private static bool RunUntilIdle() => LastRunIdle = Looper.MainLooper.RunUntilIdle(IdleTimeout);

        /// <summary>Runs an action as app code on the looper's thread; exceptions it throws are recorded.</summary>
        private static void OnLooper(Action action) => Looper.MainLooper.Run(() =>
        {
            try
            {
                action();
            }
            catch (Exception e) when (!(e is DeviceInputException))
            {
                RecordError(e);
            }
        });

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
            e = (e as TargetInvocationException)?.InnerException ?? e;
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

        /// <summary>Moves an activity through its lifecycle to a state, one step at a time.</summary>
        private static void Lifecycle(Activity a, ActivityState target)
        {
            while (a.State != target)
            {
                switch (a.State)
                {
                    case ActivityState.Initialized:
                        a.Perform(ActivityState.Created);
                        break;
                    case ActivityState.Created:
                        a.Perform(target == ActivityState.Destroyed ? ActivityState.Destroyed : ActivityState.Started);
                        break;
                    case ActivityState.Started:
                        a.Perform(target == ActivityState.Stopped || target == ActivityState.Destroyed ? ActivityState.Stopped : ActivityState.Resumed);
                        break;
                    case ActivityState.Resumed:
                        a.Perform(ActivityState.Paused);
                        break;
                    case ActivityState.Paused:
                        a.Perform(target == ActivityState.Resumed ? ActivityState.Resumed : ActivityState.Stopped);
                        break;
                    case ActivityState.Stopped:
                        a.Perform(target == ActivityState.Destroyed ? ActivityState.Destroyed : ActivityState.Started);
                        dialogs.RemoveAll(d => d.Context == a && a.State == ActivityState.Destroyed);
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>Context.StartActivity and StartActivityForResult end here.</summary>
        internal static void StartActivity(Context from, Intent intent, int? requestCode, object resultTarget)
        {
            var caller = from as Activity ?? (resultTarget as Android.Support.V4.App.Fragment)?.Activity ?? CurrentActivity;
            // An intent without a component is never matched against the intent filters of the
            // app's own activities or of other apps. It is only recorded as a StartedIntent. On
            // Android it would be resolved through those filters, and ActivityNotFoundException
            // would be thrown when nothing handles it.
            if (intent.Component == null)
            {
                StartExternal(caller, intent, requestCode, resultTarget);
                return;
            }
            if (!typeof(Activity).IsAssignableFrom(intent.Component) || intent.Component.IsAbstract)
            {
                throw new ActivityNotFoundException("Unable to find explicit activity class " + intent.Component.FullName);
            }
            Looper.MainLooper.Post(() => LaunchActivity(intent, requestCode, resultTarget));
        }

        private static void LaunchActivity(Intent intent, int? requestCode, object resultTarget)
        {
            var previous = stack.LastOrDefault(r => !r.Activity.IsFinishing);
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            var others = stack.ToList();
            if (previous?.Activity.State == ActivityState.Resumed)
            {
                Lifecycle(previous.Activity, ActivityState.Paused);
            }
            stack.Add(new ActivityRecord
            {
                Activity = activity,
                NoHistory = intent.Component.GetCustomAttribute<ActivityAttribute>()?.NoHistory == true,
                ResultTarget = requestCode.HasValue ? resultTarget : null,
                RequestCode = requestCode ?? -1,
            });
            Lifecycle(activity, ActivityState.Resumed);
            foreach (var other in others.Where(o => o.Activity.State != ActivityState.Destroyed))
            {
                if (other.Activity.IsFinishing || other.NoHistory && other == previous)
                {
                    other.Activity.IsFinishing = true;
                    Lifecycle(other.Activity, ActivityState.Destroyed);
                    stack.Remove(other);
                }
                else if (other == previous)
                {
                    Lifecycle(other.Activity, ActivityState.Stopped);
                }
            }
        }

        /// <summary>Activity.Finish ends here: the activity goes on the looper, the one below comes back.</summary>
        internal static void FinishActivity(Activity activity)
        {
            if (!activity.IsFinishing)
            {
                activity.IsFinishing = true;
                Looper.MainLooper.Post(() => CompleteFinish(activity));
            }
        }

        private static void CompleteFinish(Activity activity)
        {
            var record = stack.FirstOrDefault(r => r.Activity == activity);
            if (record != null && activity.State != ActivityState.Destroyed)
            {
                var below = stack.LastOrDefault(r => r.Activity.State != ActivityState.Destroyed) == record ? stack.LastOrDefault(r => r != record && !r.Activity.IsFinishing) : null;
                if (activity.State == ActivityState.Resumed)
                {
                    Lifecycle(activity, ActivityState.Paused);
                }
                if (below != null)
                {
                    if (record.ResultTarget != null)
                    {
                        // The result target always gets Result.Canceled with no data here,
                        // whatever the finishing activity passed to SetResult. On Android it gets
                        // the result code and data that were set, with Canceled only as the
                        // default.
                        DeliverResult(record.ResultTarget, record.RequestCode, Result.Canceled, null);
                    }
                    if (PendingPicker == null && PendingPermission == null)
                    {
                        Lifecycle(below.Activity, ActivityState.Resumed);
                    }
                }
                Lifecycle(activity, ActivityState.Destroyed);
            }
            stack.Remove(record);
        }

        private static void DeliverResult(object target, int requestCode, Result resultCode, Intent data)
        {
            (target as Android.Support.V4.App.Fragment)?.OnActivityResult(requestCode, resultCode, data);
            (target as Activity)?.PerformActivityResult(requestCode, resultCode, data);
        }

        private static void StartExternal(Activity caller, Intent intent, int? requestCode, object resultTarget)
        {
            intents.Add(new StartedIntent(intent, caller?.GetType().Name));
            var action = intent.Target.Action;
            if (!requestCode.HasValue)
            {
                return;
            }
            if (action == Intent.ActionGetContent || action == Android.Provider.MediaStore.ActionImageCapture)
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
                // A request with a request code for any action other than get-content or image
                // capture is answered at once with Result.Canceled and no data. On Android the
                // handling app would be started and its own result returned.
                Looper.MainLooper.Post(() => DeliverResult(resultTarget ?? caller, requestCode.Value, Result.Canceled, null));
            }
        }

        #endregion

        #region Permissions

        internal static bool IsPermissionGranted(string permission) => granted.Contains(permission);

        /// <summary>Activity/Fragment.RequestPermissions end here.</summary>
        internal static void RequestPermissions(Activity activity, object target, string[] permissions, int requestCode)
        {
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
            (target as Android.Support.V4.App.Fragment)?.OnRequestPermissionsResult(requestCode, permissions, results);
            (target as Activity)?.OnRequestPermissionsResult(requestCode, permissions, results);
        }

        #endregion

        #region Services, dialogs, toasts, storage

        internal static Java.Lang.Object GetSystemService(string name)
        {
            if (!services.TryGetValue(name, out var service))
            {
                // Only the connectivity and input-method services exist in this host. Any other
                // name gives null and is cached as null, where Android returns its manager for
                // each system service name it defines, such as the location or notification
                // service.
                service = name == Context.ConnectivityService ? new Android.Net.ConnectivityManager()
                    : name == Context.InputMethodService ? new Android.Views.InputMethods.InputMethodManager() : (Java.Lang.Object)null;
                services[name] = service;
            }
            return service;
        }

        internal static void ShowDialog(Dialog dialog) => dialogs.Add(dialog);

        internal static void RemoveDialog(Dialog dialog) => dialogs.Remove(dialog);

        internal static void AddToast(string text) => toasts.Add(text ?? string.Empty);

        /// <summary>A folder of the app's storage inside the data folder (made if missing).</summary>
        internal static Java.IO.File AppFolder(string relative)
        {
            var path = Path.Combine(DataFolder, relative);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        internal static ISharedPreferences Preferences(string name)
        {
            if (!preferences.TryGetValue(name, out var p))
            {
                // Each preferences name is kept as a JSON file under shared_prefs, where Android
                // keeps an XML file there.
                preferences[name] = p = new JsonSharedPreferences(Path.Combine(DataFolder, "shared_prefs", name + ".json"));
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

        /// <summary>Taps item number (from 1) of a list found by id name.</summary>
        public static bool TapItem(string list, int number)
        {
            var v = FindView(list);
            var items = v as IItemList ?? throw new DeviceInputException(list + " is a " + v.GetType().Name + ", not a list");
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
            v = (v as Android.Support.Design.Widget.TextInputLayout)?.EditText ?? v;
            switch (v)
            {
                case Android.Support.V7.Widget.SearchView search:
                    return Input(() => search.SetQuery(text, false));
                case EditText edit when edit.Enabled:
                    return Input(() => edit.Text = text);
                case EditText _:
                    throw new DeviceInputException(view + " is disabled");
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
                case TextView _:
                    return Input(() => { });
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
                ?? items.FirstOrDefault(i => string.Equals(i.IdName, titleOrId, StringComparison.OrdinalIgnoreCase))
                ?? throw new DeviceInputException("no bottom-navigation item \"" + titleOrId + "\"; there are: " + string.Join(", ", items.Select(i => i.ShownText + " (" + i.IdName + ")")));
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
            var tab = tabs.FirstOrDefault(t => string.Equals(t.ShownText?.Trim(), title.Trim(), StringComparison.OrdinalIgnoreCase))
                ?? throw new DeviceInputException("no tab \"" + title + "\"; there are: " + string.Join(", ", tabs.Select(t => t.ShownText)));
            return Input(() => Touch(tab));
        }

        /// <summary>Swipes over a view: the finger moves the given way across it.</summary>
        public static bool Swipe(string view, SwipeDirection direction)
        {
            var v = FindView(view);
            var horizontal = direction == SwipeDirection.Left ? -800 : direction == SwipeDirection.Right ? 800 : 0;
            var vertical = direction == SwipeDirection.Up ? -1200 : direction == SwipeDirection.Down ? 1200 : 0;
            return Input(() => Dispatch(v, horizontal, vertical));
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
                if (CurrentDialog != null)
                {
                    if (CurrentDialog.Cancelable)
                    {
                        CurrentDialog.Cancel();
                    }
                }
                else if (PendingPicker != null)
                {
                    AnswerPicker(null);
                }
                else if (PendingPermission != null)
                {
                    AnswerPermission(false);
                }
                else
                {
                    CurrentActivity?.OnBackPressed();
                }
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

        private static bool AnswerPermissionInput(bool grant) => PendingPermission == null
            ? throw new DeviceInputException("no permission request is waiting")
            : Input(() => AnswerPermission(grant));

        private static void AnswerPermission(bool grant)
        {
            var p = PendingPermission;
            PendingPermission = null;
            if (grant)
            {
                granted.UnionWith(p.Permissions);
                var file = Path.Combine(DataFolder, "device", "permissions.json");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, JsonSerializer.Serialize(granted.OrderBy(x => x, StringComparer.Ordinal).ToArray()));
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
            var full = path == null ? null : Path.GetFullPath(path);
            if (full != null && !File.Exists(full))
            {
                throw new DeviceInputException("no such file: " + full);
            }
            return Input(() => AnswerPicker(full));
        }

        private static void AnswerPicker(string path)
        {
            var p = PendingPicker;
            PendingPicker = null;
            Intent data = null;
            if (path != null && p.Intent.Target.Action == Android.Provider.MediaStore.ActionImageCapture)
            {
                data = new Intent().PutExtra("data", Android.Graphics.BitmapFactory.DecodeFile(path));
            }
            else if (path != null)
            {
                data = new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(path)));
            }
            DeliverResult(p.Target, p.RequestCode, path != null ? Result.Ok : Result.Canceled, data);
            if (p.Activity != null && p.Activity == CurrentActivity && p.Activity.State != ActivityState.Destroyed)
            {
                Lifecycle(p.Activity, ActivityState.Resumed);
            }
        }

        /// <summary>Switches the device's network off or on.</summary>
        public static bool SetNetwork(bool on) => Input(() => NetworkAvailable = on);

        /// <summary>The page in a web view follows a link or redirect to url.</summary>
        public static bool Navigate(string webView, string url) => WebViewInput(webView, w => w.NavigateFromPage(url));

        /// <summary>The page in a web view loads a resource (OnLoadResource).</summary>
        public static bool PageResource(string webView, string url) => WebViewInput(webView, w => w.LoadResourceFromPage(url));

        /// <summary>The page in a web view asks for a file (OnShowFileChooser).</summary>
        public static bool PageFileChooser(string webView) => WebViewInput(webView, w => w.ShowFileChooserFromPage());

        /// <summary>The page in a web view asks for the microphone ("audio") or camera ("video").</summary>
        public static bool PagePermission(string webView, string resource) => WebViewInput(webView, w => w.AskPermissionFromPage(resource == "video" || resource == "camera"
            ? Android.Webkit.PermissionRequest.ResourceVideoCapture : Android.Webkit.PermissionRequest.ResourceAudioCapture));

        private static bool WebViewInput(string name, Action<Android.Webkit.WebView> action)
        {
            var v = FindView(name);
            var w = v as Android.Webkit.WebView ?? throw new DeviceInputException(name + " is a " + v.GetType().Name + ", not a web view");
            return Input(() => action(w));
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

        /// <summary>The views on the screen, in tree order: none under an open dialog, else the current activity's.</summary>
        private static IEnumerable<View> ScreenViews() => CurrentDialog == null && CurrentActivity != null ? Visible(CurrentActivity.Window.Content) : Enumerable.Empty<View>();

        private static IEnumerable<View> Visible(View v) => v.IsOnScreen ? v.ScreenChildren.ToList().SelectMany(Visible).Prepend(v) : Enumerable.Empty<View>();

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
            bool Same(string s) => string.Equals(s?.Trim(), name.Trim(), StringComparison.OrdinalIgnoreCase);
            var views = ScreenViews().ToList();
            var matches = views.Where(v => v.IdName == name).ToList();
            matches = matches.Count > 0 ? matches : views.Where(v => string.Equals(v.IdName, name, StringComparison.OrdinalIgnoreCase)).ToList();
            matches = matches.Count > 0 ? matches : views.Where(v => Same(v.ShownText) || Same(v.ContentDescription)).ToList();
            if (matches.Count >= index)
            {
                return matches[index - 1];
            }
            var hidden = CurrentDialog == null ? CurrentActivity?.Window.Content.SelfAndDescendants().FirstOrDefault(v => v.IdName == name) : null;
            if (hidden != null)
            {
                throw new DeviceInputException(name + " is not on the screen (" + (hidden.IsShown ? "moved off or inside a hidden page" : "hidden") + ")" + DialogHint);
            }
            throw new DeviceInputException("no view \"" + name + "\" is on the screen" + (matches.Count > 0 ? " (only " + matches.Count + " match)" : string.Empty) + DialogHint);
        }

        /// <summary>A tap on a view: touch down and up where it is, through its parents as on a phone.</summary>
        internal static void Touch(View view) => Dispatch(view, 0, 0);

        private static void Dispatch(View target, float dx, float dy)
        {
            var path = new List<View>();
            for (var v = target; v != null; v = v.Parent as View)
            {
                path.Insert(0, v);
            }
            // The gesture always starts from fixed points of the 1080 by 1920 screen, whatever the
            // view's place or size: 540, 960 for a tap, and 940, 960 for a left swipe moving 800
            // to the left. It goes only to the views on the path from the window's root to the
            // target. Android instead picks the receivers by hit-testing the touch point against
            // the laid-out views.
            float x0 = dx < 0 ? 940 : dx > 0 ? 140 : 540;
            float y0 = dy < 0 ? 1600 : dy > 0 ? 300 : 960;
            var moves = dx != 0 || dy != 0;
            var events = new List<MotionEvent> { new MotionEvent(0, MotionEventActions.Down, x0, y0) };
            for (int i = 1; moves && i <= 3; i++)
            {
                events.Add(new MotionEvent(i * 30, MotionEventActions.Move, x0 + dx * i / 3, y0 + dy * i / 3));
            }
            events.Add(new MotionEvent(moves ? 100 : 60, MotionEventActions.Up, x0 + dx, y0 + dy));

            foreach (var vg in path.OfType<ViewGroup>())
            {
                vg.DisallowIntercept = false;
            }
            var down = events[0];
            View handler = path.Take(path.Count - 1).OfType<ViewGroup>().FirstOrDefault(vg => vg.OnInterceptTouchEvent(down));
            if (handler != null)
            {
                handler.DispatchTouchEvent(down);
            }
            else
            {
                handler = Enumerable.Reverse(path).FirstOrDefault(v => v.DispatchTouchEvent(down));
            }
            foreach (var e in handler == null ? new List<MotionEvent>() : events.Skip(1))
            {
                var thief = path.Take(path.IndexOf(handler)).OfType<ViewGroup>().FirstOrDefault(vg => !vg.DisallowIntercept && vg.OnInterceptTouchEvent(e));
                if (thief != null)
                {
                    handler.DispatchTouchEvent(new MotionEvent(e.EventTime, MotionEventActions.Cancel, e.GetX(), e.GetY()));
                    handler = thief;
                }
                handler.DispatchTouchEvent(e);
            }
        }

        #endregion

        #region The screen

        /// <summary>The screen as text; toasts, intents and errors are shown once.</summary>
        public static string DescribeScreen()
        {
            var text = ScreenWriter.Write(toasts.Skip(shownToasts).ToList(), intents.Skip(shownIntents).ToList(), errors.Skip(shownErrors).ToList());
            shownToasts = toasts.Count;
            shownIntents = intents.Count;
            shownErrors = errors.Count;
            return text;
        }

        /// <summary>The log lines written since the last call.</summary>
        internal static IReadOnlyList<string> NewLogLines()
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
