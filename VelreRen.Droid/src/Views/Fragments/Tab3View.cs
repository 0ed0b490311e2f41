/*
 * Builds the third tab, whose layout holds a CustomViewPager. The pager is filled through
 * ShowInitialViewModelsCommand only when the fragment is not restoring saved state.
 */
using Android.Runtime;
using VelreRen.Core.ViewModels;
using VelreRen.Droid.Utils;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.OS;
using Android.Views;

namespace VelreRen.Droid.Views.Fragments
{
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.content_frame, false, ActivityHostViewModelType = typeof(TabsRootViewModel))]
    [Register("Tab3View")]
    public class Tab3View : BaseFragment<Tab3ViewModel>
    {
        protected override int FragmentId => Resource.Layout.screen_tab3;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ShowBackButton = false;
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            // The view with this id is cast to CustomViewPager; a view of any other type would
            // throw here.
            var viewPager = (CustomViewPager)view.FindViewById(Resource.Id.viewPager2);
            viewPager.OffscreenPageLimit = 0;

            return view;
        }

        public override void OnViewStateRestored(Bundle savedInstanceState)
        {
            base.OnViewStateRestored(savedInstanceState);

            // A null bundle means a fresh view. When state is restored, the command is skipped so
            // the initial view models are not shown a second time.
            if (savedInstanceState == null)
            {
                ViewModel.ShowInitialViewModelsCommand.Execute();
            }
        }
    }
}
