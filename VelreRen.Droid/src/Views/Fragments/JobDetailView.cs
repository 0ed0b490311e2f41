/*
 * Hosts the job detail screen, whose tabs live in a ViewPager that ShowInitialViewModelsCommand
 * fills when there is no saved state. A shared AppHelper.SharedData flag marks the screen as open
 * from OnCreate to OnStop. Together with a second shared flag, it decides in OnCreateView whether
 * the back button is shown. OnStop clears both flags.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using VelreRen.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.Support.V4.View;

namespace VelreRen.Droid.Views.Fragments
{
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.frameContainer, true,
        Resource.Animation.slide_in_left, Resource.Animation.slide_out_left,
        Resource.Animation.slide_in_right, Resource.Animation.slide_out_right)]
    [Register("JobDetailView")]
    public class JobDetailView : BaseFragment<JobDetailViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_jobdetails;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set before OnCreateView reads it, and cleared in OnStop.
            AppHelper.SharedData.IsJobDetailsView = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // On a first show, OnCreate has just set IsJobDetailsView, so the second flag decides.
            // When the fragment returns from the back stack after OnStop has cleared both flags,
            // OnCreateView runs again without OnCreate, and the back button is shown.
            if (AppHelper.SharedData.IsJobDetailsView && AppHelper.SharedData.IsFromRashid)
            {
                ShowBackButton = false;
            }
            else
            {
                ShowBackButton = true;
            }
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var imgCartClose = view.FindViewById<ImageView>(Resource.Id.imgCartClose);
            // Made visible in code for this screen.
            imgCartClose.Visibility = ViewStates.Visible;

            var viewPager = view.FindViewById<ViewPager>(Resource.Id.viewPager);
            // The ViewPager's own state is left out when the parent hierarchy is saved and
            // restored; its pages are added again through ShowInitialViewModelsCommand.
            viewPager.SaveFromParentEnabled = false;

            return view;
        }

        public override void OnViewStateRestored(Bundle savedInstanceState)
        {
            base.OnViewStateRestored(savedInstanceState);

            // Reset on every restore, so the view model treats the pager as empty before any tabs
            // are added again.
            ViewModel.IsViewPagerAdded = false;

            // Only load the nested Fragment if the save savedInstanceState==null
            if (savedInstanceState == null)
            {
                // Skipped when there is saved state, so child tabs are not requested a second time
                // after a restore.
                ViewModel.ShowInitialViewModelsCommand.Execute();
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            // Clearing both flags means the second flag must be set again before the next show for
            // the back button to stay hidden.
            AppHelper.SharedData.IsJobDetailsView = false;
            AppHelper.SharedData.IsFromRashid = false;
        }

    }
}
