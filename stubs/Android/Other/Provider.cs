// Stand-in for Android.Provider.MediaStore and Android.Content.ClipboardManager (Mono.Android):
// the names a picture chooser and a copy action use.
namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
                public static Android.Net.Uri InternalContentUri { get; } = Android.Net.Uri.Parse("content://media/internal/images/media");
            }
        }
    }
}

namespace Android.Content
{
    public class ClipData : Java.Lang.Object
    {
        private ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; }
        public string Text { get; }

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);
    }

    /// <summary>Keeps what was copied (shown on the screen as a started action).</summary>
    public class ClipboardManager : Java.Lang.Object
    {
        private ClipData primary;

        public ClipData PrimaryClip
        {
            get => primary;
            set
            {
                primary = value;
                Android.App.AndroidHost.AddToast("(copied to the clipboard: " + value?.Text + ")");
            }
        }

        public bool HasPrimaryClip => primary != null;

        public string Text
        {
            get => primary?.Text;
            set => PrimaryClip = ClipData.NewPlainText("text", value);
        }
    }
}
