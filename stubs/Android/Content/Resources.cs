// Stand-in for Android.Content.Res (Mono.Android): Resources and Configuration, answered from the
// app's generated Resource class and its Resources/ folder through ResourceTable (stand-in only).
using Android.Graphics;
using Android.Util;

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public Configuration()
        {
        }

        public Configuration(Configuration other)
        {
            Locale = other?.Locale ?? Locale;
        }

        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;

        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
    }

    public class Resources : Java.Lang.Object
    {
        private readonly ResourceTable table;

        public Resources(ResourceTable table)
        {
            this.table = table;
        }

        public Configuration Configuration { get; } = new Configuration();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// Takes only the locale from config and ignores metrics, while Android applies the whole
        /// configuration and the display metrics.
        /// </summary>
        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics) => Configuration.Locale = config?.Locale ?? Configuration.Locale;

        public Color GetColor(int id) => table.GetColor(id);

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
