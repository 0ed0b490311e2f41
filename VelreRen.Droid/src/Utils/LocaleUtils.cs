/*
 * Holds one process-wide Java Locale and applies it to Android configurations. setLocale stores
 * the locale and, when it is non-null, also makes it the JVM default. The updateConfig overloads
 * do nothing until a locale is stored or on API levels below 17. Otherwise one overrides a
 * ContextThemeWrapper's configuration, and the other updates the application's base resources.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

using Locale = Java.Util.Locale;
namespace VelreRen.Droid.Utils
{
    public class LocaleUtils
    {
        public static void setLocale(Locale locale)
        {
            sLocale = locale;
            // A null locale clears the stored value but leaves the previous JVM default in place.
            if (sLocale != null)
            {
                Locale.Default = sLocale;
            }
        }

        public static void updateConfig(Android.Views.ContextThemeWrapper wrapper)
        {
            // The check for API level 17 or higher gates Configuration.SetLocale, which exists
            // from that level.
            if (sLocale != null && (int)Build.VERSION.SdkInt >= 17)
            {
                // A fresh Configuration carries only the locale, so every other setting keeps its
                // normal value. The wrapper must not have read its resources yet for the override
                // to be accepted.
                Configuration configuration = new Configuration();
                configuration.SetLocale(sLocale);
                wrapper.ApplyOverrideConfiguration(configuration);
            }
        }

        public static void updateConfig(Android.App.Application app, Configuration configuration)
        {
            if (sLocale != null && (int)Build.VERSION.SdkInt >= 17)
            {
                // The incoming configuration is copied and only its locale is replaced before the
                // resources are updated.
                Configuration config = new Configuration(configuration);
                config.Locale = sLocale;
                Resources res = app.BaseContext.Resources;
                res.UpdateConfiguration(config, res.DisplayMetrics);
            }
        }

        private static Locale sLocale;
    }
}
