// Stand-in for Android.Content.Context, ContextWrapper, ContentResolver, the dialog interfaces and
// ActivityNotFoundException (Mono.Android). A context answers from the host (AndroidHost): its
// resources are the app's Resources/ folder, its files and preferences are inside the device's
// data folder, and StartActivity goes to the host's activity stack.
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
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string ConnectivityService = "connectivity";

        public Resources Resources => AndroidHost.AppResources;
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Java.IO.File FilesDir => AndroidHost.AppFolder("files");

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => AndroidHost.Preferences(name);

        public Java.Lang.Object GetSystemService(string name) => AndroidHost.GetSystemService(name);

        public Permission CheckSelfPermission(string permission) => AndroidHost.IsPermissionGranted(permission) ? Permission.Granted : Permission.Denied;

        public void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, null, null);
    }

    public class ContextWrapper : Context
    {
        public Context BaseContext => AndroidHost.Application ?? (Context)this;
    }

    /// <summary>Opens the file Uris that stand for files on the host.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        public Stream OpenInputStream(Android.Net.Uri uri) => uri?.LocalPath != null && File.Exists(uri.LocalPath) ? File.OpenRead(uri.LocalPath)
            : throw new FileNotFoundException("No content provider: " + uri, uri?.LocalPath);
    }

    public interface IDialogInterface
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}
