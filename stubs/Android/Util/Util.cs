// Stand-in for Android.Util (Mono.Android): Log (kept in the host's log), IAttributeSet (the
// attributes of a view in a layout file; the inflater hands them to ApplyLayoutAttributes) and
// DisplayMetrics.
namespace Android.Util
{
    public static class Log
    {
        public static int Info(string tag, string msg) => Write('I', tag, msg);
        public static int Warn(string tag, string msg) => Write('W', tag, msg);
        public static int Error(string tag, string msg) => Write('E', tag, msg);

        private static int Write(char priority, string tag, string msg)
        {
            Android.App.AndroidHost.AddLog(priority + "/" + tag + ": " + msg);
            return 0;
        }
    }

    public interface IAttributeSet
    {
    }

    internal sealed class AttributeSet : IAttributeSet
    {
    }

    public class DisplayMetrics : Java.Lang.Object
    {
    }
}
