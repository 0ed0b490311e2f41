/*
 * Builds the fifth tab inside the content frame of TabsRootViewModel's activity as a vertical list
 * without a back image. It runs the view model's CancelledLoginCommand every time the fragment
 * starts.
 */
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using VelreRen.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace VelreRen.Droid.Views.Fragments
{
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.content_frame, false, ActivityHostViewModelType = typeof(TabsRootViewModel))]
    [Register("Tab5View")]
    public class Tab5View : BaseFragment<Tab5ViewModel>
    {
        protected override int FragmentId => Resource.Layout.screen_tab5;

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            ShowBackButton = false;
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView mvxRecyclerView = view.FindViewById<MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView>(Resource.Id.mvxRecyclerView);
            if (mvxRecyclerView != null)
            {
                mvxRecyclerView.HasFixedSize = true;
                // Vertical and not reversed, so rows appear top to bottom in adapter order.
                var layoutManager = new LinearLayoutManager(this.Activity, LinearLayoutManager.Vertical, false);
                mvxRecyclerView.SetLayoutManager(layoutManager);
            }
            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
            // Runs on each start, including every return to this tab, not only the first.
            ViewModel.CancelledLoginCommand.Execute();
        }
    }
}
