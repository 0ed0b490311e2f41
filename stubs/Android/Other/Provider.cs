// Stand-in for Android.Provider.MediaStore (Mono.Android): the name a picture chooser uses.
namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
    }
}
