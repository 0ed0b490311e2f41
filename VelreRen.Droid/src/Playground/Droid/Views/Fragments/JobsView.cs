/*
 * Fragment that shows the jobs list inside the tabs root screen, backed by JobsViewModel. When the
 * view is created it sets up the recycler list and the search field, keeps the filter icon, and
 * subscribes to the view model's property changes. Each start reloads the data. When the view
 * model reports a change to IsFilterApplied, the filter icon is shown or hidden and its image
 * swapped to match the filter state.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using VelreRen.Core.Manager;
using VelreRen.Core.ViewModels;
using VelreRen.Droid;
using VelreRen.Droid.Views.Fragments;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using Playground.Core.Models;
using System.ComponentModel;
using Android.Support.V7.Widget;
using Android.Widget;
using VelreRen.Core.Models;
using Android.Graphics;
using Android.Content;
using Android.App;

namespace Playground.Droid.Views.Fragments
{
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.content_frame, true,
        Resource.Animation.slide_in_left, Resource.Animation.slide_out_left,
        Resource.Animation.slide_in_right, Resource.Animation.slide_out_right)]
    [Register("JobsView")]
    public class JobsView : BaseFragment<JobsViewModel>
    {

        /// <summary>
        /// Layout resource the base fragment inflates in OnCreateView.
        /// </summary>
        protected override int FragmentId => Resource.Layout.JobsView;
        private ImageView ivBtnFilter;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ShowBackButton = true;
            View root = base.OnCreateView(inflater, container, savedInstanceState);
            var recyclerView = root.FindViewById<MvxRecyclerView>(Resource.Id.recycler_view);
            if (recyclerView != null)
            {
                // The list runs vertically and is not reversed.
                recyclerView.HasFixedSize = true;
                var layoutManager = new LinearLayoutManager(this.Activity, LinearLayoutManager.Vertical, false);
                recyclerView.SetLayoutManager(layoutManager);
            }
            Android.Support.V7.Widget.SearchView searchView = root.FindViewById<Android.Support.V7.Widget.SearchView>(Resource.Id.searchview);
            // Search text is plain text, with the first letter of each sentence capitalised.
            searchView.InputType = (int)(Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagCapSentences);
            ivBtnFilter= root.FindViewById<ImageView>(Resource.Id.ivFilter);
            // Removing the handler before adding it keeps exactly one subscription when the view
            // is created again for the same view model. Without it, each recreation would add
            // another handler. This runs after ivBtnFilter is assigned, so the handler never sees
            // an unset icon.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            return root;
        }

        public override void OnStart()
        {
            base.OnStart();
            // Runs on every start, so returning to the fragment reloads the list.
            this.ViewModel.LoadData(false);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matches the property by its literal name; renaming the view model property would
            // silently stop the icon updates.
            if(e.PropertyName== "IsFilterApplied")
            {
                ShowFilterIcon();
            }
        }

        private void ShowFilterIcon()
        {
            // Only the Employers category shows a filter icon, selected or plain by filter state.
            if (ViewModel.NavigatedMenu.MainCategoriesType == MainCategoriesType.Employers)
            {
                ivBtnFilter.Visibility = ViewStates.Visible;
                if (ViewModel.IsFilterApplied)
                {
                    ivBtnFilter.SetImageResource(Resource.Drawable.header_compaign_filter_select_ic);
                }
                else
                {
                    ivBtnFilter.SetImageResource(Resource.Drawable.header_compaign_filter_ic);
                }
            }
            else
            {
                // Gone rather than invisible, so the icon takes no layout space.
                ivBtnFilter.Visibility = ViewStates.Gone;
            }
        }

    }
}
