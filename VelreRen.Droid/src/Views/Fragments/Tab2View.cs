/*
 * Builds the second tab's job list inside the content frame of TabsRootViewModel's activity. The
 * list is vertical, with a search box that capitalises sentences, and the view model is asked to
 * load data every time the fragment starts.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using VelreRen.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using AndroidInputTypes = Android.Text.InputTypes;

namespace VelreRen.Droid.Views.Fragments
{
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.content_frame, false, ActivityHostViewModelType = typeof(TabsRootViewModel))]
    [Register("Tab2View")]
    public class Tab2View : BaseFragment<Tab2ViewModel>
    {
        protected override int FragmentId => Resource.Layout.screen_tab2;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ShowBackButton = false;
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView job_list = view.FindViewById<MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView>(Resource.Id.job_list);
            if (job_list != null)
            {
                job_list.HasFixedSize = true;
                // Vertical and not reversed, so items appear top to bottom in adapter order.
                var layoutManager = new LinearLayoutManager(this.Activity, LinearLayoutManager.Vertical, false);
                job_list.SetLayoutManager(layoutManager);
            }
            SearchView search_view = view.FindViewById<SearchView>(Resource.Id.search_view);
            // Makes the keyboard start each sentence typed into the search box with a capital.
            search_view.InputType = (int)AndroidInputTypes.TextFlagCapSentences;

            return view;
        }

        public override async void OnStart()
        {
            base.OnStart();
            // Runs on every start, so returning to this tab loads the data again.
            ViewModel.LoadData();
        }
    }
}
