/*
 * Hosts the picker screen for AdvancePickerViewModel as a portrait activity. On entry it keeps the
 * soft keyboard closed, lays the window out without screen-edge limits and shows the back image.
 * Back presses go to the view model's SubmitCommand, and every finish plays a slide-left exit
 * animation.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AppHelper;
using VelreRen.Core.ViewModels;
using VelreRen.Droid.Utils;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace VelreRen.Droid.Views.Activities
{
    /// <summary>
    /// ConfigurationChanges lists orientation, screen size and locale, so Android passes those
    /// changes to the running activity instead of recreating it.
    /// </summary>
    [MvxActivityPresentation]
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale))]
    public class AdvancePickerView : MvvmCross.Droid.Support.V7.AppCompat.MvxAppCompatActivity<AdvancePickerViewModel>
    {
        public AdvancePickerView()
        {
            LocaleUtils.updateConfig(this);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.screen_advance_picker);
            OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
            // The always-hidden state and the explicit hide call below both keep the keyboard
            // closed when the screen opens with the search view in it.
            this.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
            Android.Support.V7.Widget.SearchView search_view = FindViewById<Android.Support.V7.Widget.SearchView>(Resource.Id.search_view_picker);
            InputMethodManager inputMethodManager = (InputMethodManager)this.GetSystemService(Android.Content.Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(search_view.WindowToken, 0);
            this.Window.SetFlags(Android.Views.WindowManagerFlags.LayoutNoLimits, Android.Views.WindowManagerFlags.LayoutNoLimits);
            ImageView imgBack = FindViewById<ImageView>(Resource.Id.menubtn);
            imgBack.Visibility = ViewStates.Visible;
            // TextFlagCapSentences makes the keyboard capitalise the start of each sentence typed
            // into the search box.
            search_view.InputType = (int)Android.Text.InputTypes.TextFlagCapSentences;
        }

        public override void OnBackPressed()
        {
            // base.OnBackPressed is not called, so back does not close the activity by itself;
            // closing is left to SubmitCommand.
            ViewModel.SubmitCommand.Execute();
        }

        public override void Finish()
        {
            base.Finish();
            // The transition is set after base.Finish so that it replaces the default closing
            // animation.
            OverridePendingTransition(Resource.Animation.animate_slide_left_exit, Resource.Animation.fade_out);
        }
    }
}
