// Stand-in for Android.Content.Context, ContextWrapper, ContentResolver, the dialog interfaces and
// ActivityNotFoundException (Mono.Android). A context answers from the host (AndroidHost): its
// resources and assets are the app's Resources/ and Assets/ folders, its files, preferences and
// external storage are inside the device's data folder, and StartActivity goes to the host's
// activity stack.
using System;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
        WorldReadable = 1,
        WorldWriteable = 2,
        Append = 32768,
        MultiProcess = 4,
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string ConnectivityService = "connectivity";
        public const string LayoutInflaterService = "layout_inflater";
        public const string ClipboardService = "clipboard";
        public const string WindowService = "window";
        public const string NotificationService = "notification";
        public const string VibratorService = "vibrator";
        public const string TelephonyService = "phone";

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public virtual Resources Resources => AndroidHost.AppResources;
        public virtual AssetManager Assets => AndroidHost.AppResources.Assets;
        public virtual Context ApplicationContext => AndroidHost.Application;
        public virtual string PackageName => AndroidHost.PackageName;
        public virtual PackageManager PackageManager { get; } = new PackageManager();
        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();
        public virtual Android.OS.Looper MainLooper => Android.OS.Looper.MainLooper;
        public virtual Resources.Theme Theme => new Resources.Theme();

        public virtual Java.IO.File FilesDir => AndroidHost.AppFolder("files");
        public virtual Java.IO.File CacheDir => AndroidHost.AppFolder("cache");
        public virtual Java.IO.File ExternalCacheDir => AndroidHost.AppFolder("external/cache");
        public virtual Java.IO.File GetExternalFilesDir(string type) => AndroidHost.AppFolder(string.IsNullOrEmpty(type) ? "external/files" : "external/files/" + type);
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => AndroidHost.AppFolder("app_" + name);
        public virtual Java.IO.File GetDatabasePath(string name) => new Java.IO.File(AndroidHost.AppFolder("databases").Path, name);

        public virtual Stream OpenFileOutput(string name, FileCreationMode mode) => new FileStream(Path.Combine(FilesDir.Path, name), mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);
        public virtual Stream OpenFileInput(string name) => File.OpenRead(Path.Combine(FilesDir.Path, name));

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => AndroidHost.Preferences(name);

        public virtual Java.Lang.Object GetSystemService(string name) => AndroidHost.GetSystemService(this, name);

        public virtual string GetString(int resId) => Resources.GetString(resId);
        public virtual string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public virtual Android.Graphics.Color GetColor(int resId) => Resources.GetColor(resId);
        public virtual Android.Graphics.Drawables.Drawable GetDrawable(int resId) => Resources.GetDrawable(resId);

        public virtual Permission CheckSelfPermission(string permission) => AndroidHost.IsPermissionGranted(permission) ? Permission.Granted : Permission.Denied;

        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, null, null);
        public virtual void StartActivity(Intent intent, Android.OS.Bundle options) => AndroidHost.StartActivity(this, intent, null, null);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void SendBroadcast(Intent intent) => AndroidHost.RecordIntent(this, intent, "broadcast");
    }

    public class ContextWrapper : Context
    {
        private Context baseContext;

        public ContextWrapper()
        {
        }

        public ContextWrapper(Context baseContext)
        {
            this.baseContext = baseContext;
        }

        protected ContextWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Context BaseContext => baseContext ?? AndroidHost.Application ?? (Context)this;

        protected virtual void AttachBaseContext(Context @base) => baseContext = @base;

        internal void AttachBase(Context @base) => AttachBaseContext(@base);
    }

    /// <summary>Opens file and content Uris that stand for files on the host.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            var path = LocalPathOf(uri);
            if (path == null || !File.Exists(path))
            {
                throw new FileNotFoundException("No content provider: " + uri, path);
            }
            return File.OpenRead(path);
        }

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            var path = LocalPathOf(uri) ?? throw new FileNotFoundException("No content provider: " + uri);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new FileStream(path, FileMode.Create);
        }

        public string GetType(Android.Net.Uri uri)
        {
            switch (Path.GetExtension(LocalPathOf(uri) ?? uri?.ToString() ?? string.Empty).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".gif": return "image/gif";
                case ".pdf": return "application/pdf";
                case ".txt": return "text/plain";
                case ".doc": return "application/msword";
                case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                default: return "application/octet-stream";
            }
        }

        private static string LocalPathOf(Android.Net.Uri uri) => uri?.LocalPath;
    }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public static class DialogInterface
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException()
        {
        }

        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}
