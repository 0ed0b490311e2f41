/*
 * One tab page of job information. MvvmCross places it in TabsRootViewModel's tabLayout and
 * viewPager rather than in a fixed container. Because the class implements
 * IMvxOverridePresentationAttribute, the presenter calls PresentationAttribute for each request
 * and uses the attribute it returns. The tab title is therefore looked up in the current language
 * on every request.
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
    [Register("JobDetailsInformationView")]
    public class JobDetailsInformationView : BaseFragment<JobDetailsInformationViewModel>, IMvxOverridePresentationAttribute
    {
        /// <summary>
        /// Same layout resource as JobDetailsSummaryView; the two tabs differ by view model, title
        /// key and caching.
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
            // Resolved from the IoC container on each call; the text key is JobInformation.
            IApplicationLanguage applicationLanguage = Mvx.IoCProvider.Resolve<IApplicationLanguage>();
            string title = applicationLanguage.GetText("JobInformation");
         

            // IsCacheableFragment keeps this tab's fragment cached by the presenter; the summary
            // tab leaves it at the attribute's default.
            return new MvxTabLayoutPresentationAttribute
            {
                TabLayoutResourceId = Resource.Id.tabLayout,
                ViewPagerResourceId = Resource.Id.viewPager,
                Title = title,
                ActivityHostViewModelType = typeof(VelreRen.Core.ViewModels.TabsRootViewModel),
                IsCacheableFragment = true
            };
        }

    }
}
