/*
 * Shows FilterViewModel as a portrait activity that slides up on open, draws without screen-edge
 * limits and calls the view model's Prepare each time it starts.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using VelreRen.Core.ViewModels;
using VelreRen.Droid.Utils;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace VelreRen.Droid.Views.Activities
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale))]
    public class FilterView : MvvmCross.Droid.Support.V7.AppCompat.MvxAppCompatActivity<FilterViewModel>
    {
        public FilterView()
        {
            LocaleUtils.updateConfig(this);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.screen_filter);

            OverridePendingTransition(Resource.Animation.animate_slide_up_enter, Resource.Animation.fade_out);
            this.Window.SetFlags(Android.Views.WindowManagerFlags.LayoutNoLimits, Android.Views.WindowManagerFlags.LayoutNoLimits);
        }
        protected override void OnStart()
        {
            base.OnStart();
            // Prepare runs on every OnStart, not just the first, so coming back to this activity
            // from another screen runs it again.
            ViewModel.Prepare();
        }
    }
}
