/*
 * One tab page of job details, placed in TabsRootViewModel's tabLayout and viewPager next to the
 * job information tab. Its presentation is built per request in PresentationAttribute, so the tab
 * title comes from the current language each time the view is shown. The lifecycle overrides only
 * forward to the base apart from turning on the back button.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.ViewModels;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using Android.Webkit;
using MvvmCross;
using VelreRen.Core.ViewModels.Android;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using VelreRen.Core.Manager;

namespace VelreRen.Droid.Views.Fragments
{
    [Register("JobDetailsSummaryView")]
    public class JobDetailsSummaryView : BaseFragment<JobDetailsSummaryViewModel>, IMvxOverridePresentationAttribute
    {
        /// <summary>
        /// Shares fragment_jobdetails_summary with the information tab.
        /// </summary>
        protected override int FragmentId => Resource.Layout.fragment_jobdetails_summary;


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ShowBackButton = true;
            var view = base.OnCreateView(inflater, container, savedInstanceState);

           
            return view;
        }


        public MvxBasePresentationAttribute PresentationAttribute(MvvmCross.ViewModels.MvxViewModelRequest request)
        {
            IApplicationLanguage applicationLanguage = Mvx.IoCProvider.Resolve<IApplicationLanguage>();
            // The title key is JobDetails, looked up through the IoC-resolved language service on
            // each request.
            string title = applicationLanguage.GetText("JobDetails");
         

            // IsCacheableFragment is not set, unlike the information tab, so the attribute's
            // default applies.
            return new MvxTabLayoutPresentationAttribute
            {
                TabLayoutResourceId = Resource.Id.tabLayout,
                ViewPagerResourceId = Resource.Id.viewPager,
                Title = title,
                ActivityHostViewModelType = typeof(VelreRen.Core.ViewModels.TabsRootViewModel)
            };
        }

        /// <summary>
        /// Only forwards to the base and adds nothing.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }
    }
}
