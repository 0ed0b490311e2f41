/*
 * Builds the first tab's screen inside the content frame of TabsRootViewModel's activity, with no
 * back image. It picks the arrow image by text direction, gives the banner list a three-column
 * grid and lays the jobs list out as a horizontal row.
 */
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using VelreRen.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace VelreRen.Droid.Views.Fragments
{
    /// <summary>
    /// Placed in content_frame of the activity hosting TabsRootViewModel; the false argument keeps
    /// this fragment off the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.content_frame, false, ActivityHostViewModelType = typeof(TabsRootViewModel))]
    [Register("Tab1View")]
    public class Tab1View : BaseFragment<Tab1ViewModel>
    {
        protected override int FragmentId => Resource.Layout.screen_tab1;

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            ShowBackButton = false;
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            ImageView img = view.FindViewById<ImageView>(Resource.Id.arrow_to);
            // Right-to-left languages get the left-pointing arrow image; all others get the
            // default arrow.
            if (ViewModel.ApplicationLanguage.IsRTL)
            {
                img.SetImageResource(Resource.Drawable.home_arrow_left);
            }
            else
            {
                img.SetImageResource(Resource.Drawable.home_arrow);
            }
            MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView RecyclerViewBanner = view.FindViewById<MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView>(Resource.Id.RecyclerViewBanner);
            if (RecyclerViewBanner != null)
            {
                // HasFixedSize tells RecyclerView that adapter changes do not alter its own size,
                // so it can skip a full relayout.
                RecyclerViewBanner.HasFixedSize = true;
                // Three columns: for example, seven banners fill rows of 3, 3 and 1.
                var myLayoutManager = new GridLayoutManager(this.Activity, 3);
                RecyclerViewBanner.SetLayoutManager(myLayoutManager);
            }
            MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView mvxRecyclerViewJobs = view.FindViewById<MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView>(Resource.Id.mvxRecyclerViewJobs);
            if (mvxRecyclerViewJobs != null)
            {
                mvxRecyclerViewJobs.HasFixedSize = true;
                // Jobs scroll sideways in adapter order, because reverseLayout is false.
                var layoutManager = new LinearLayoutManager(this.Activity, LinearLayoutManager.Horizontal, false);
                mvxRecyclerViewJobs.SetLayoutManager(layoutManager);
            }
            return view;
        }
    }
}
