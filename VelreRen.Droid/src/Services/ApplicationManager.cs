/*
 * Implements IApplicationManager with Android intents and with the activity MvvmCross tracks as on
 * top.
 */
using Android.App;
using Android.Content;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Plugins.Core;

namespace VelreRen.Droid.Services
{
    public class ApplicationManager : IApplicationManager
    {
        public void Open(string url)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            // NewTask is needed because the intent is started from the application context, not
            // from an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }

        public bool CloseCurrentActivity()
        {
            Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity.Finish();
            return true;
        }
    }
}
