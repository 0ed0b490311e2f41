/*
 * Fragment shown in the tab root's frame container with slide animations and a back button; apart
 * from choosing its layout and setting that flag, it adds no code of its own.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using VelreRen.Core.ViewModels;

namespace VelreRen.Droid.Views.Fragments
{
    /// <summary>
    /// The contact channels; the layout binds the list and its item command.
    /// </summary>
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.frameContainer, true,
        Resource.Animation.slide_in_left, Resource.Animation.slide_out_left,
        Resource.Animation.slide_in_right, Resource.Animation.slide_out_right)]
    [Register("ContactUsView")]
    public class ContactUsView : BaseFragment<ContactUsViewModel>
    {
        protected override int FragmentId => Resource.Layout.screen_contactus;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Set before calling the base, the same order ChildView uses for this flag.
            ShowBackButton = true;
            return base.OnCreateView(inflater, container, savedInstanceState);
        }
    }
}
