/*
 * Shows the submission web page as a tab in TabsRootViewModel's second tab strip. OnCreateView
 * resets the view-model flags, attaches a JobCartWebViewClient and prepares the WebView with the
 * base-class helpers. In OnStart, IsFileUploaded chooses between skipping one load, which clears
 * the flag, and calling loadWebView. loadWebView either loads NavigatedUrl or, after a cancelled
 * login, confirms, closes and returns the activity to its home fragment.
 */
using System;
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
using VelreRen.Core.ViewModels;
using VelreRen.Droid.Utils;
using VelreRen.Droid.Views.Activities;

namespace VelreRen.Droid.Views.Fragments
{
    [Register("SubmissionView")]
    public class SubmissionView : BaseWebViewFragment<SubmissionViewModel>, IMvxOverridePresentationAttribute
    {
        protected override int FragmentId => Resource.Layout.fragment_webview;


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ShowBackButton = true;
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            ViewModel.NoInternetVisibility = false;
            ViewModel.WebViewVisibility = false;
            // Reset so the first OnStart after the view is made always loads.
            ViewModel.IsFileUploaded = false;
            // Base-class field; the page is loaded later in OnStart, not here.
            webView = view.FindViewById<WebView>(Resource.Id.browserView);
            webView.SetWebViewClient(new JobCartWebViewClient(ViewModel));
            handleClearData();
            setUpWebView();

            var btnRetry = view.FindViewById<Button>(Resource.Id.btnRetry);
            btnRetry.Click += delegate
            {
                // Retry reloads NavigatedUrl without the login check.
                webView.LoadUrl(ViewModel.NavigatedUrl);
            };

            return view;
        }

        /// <summary>
        /// Unlike ReferralsView, this loads on every OnStart. The UserVisibleHint override below
        /// only forwards to the base.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            // Example: after setIsFileUploaded, the next OnStart only clears the flag, and the one
            // after that loads again.
            if (!ViewModel.IsFileUploaded)
            {
                loadWebView();
            }
            else
            {

                ViewModel.IsFileUploaded = false;
            }
        }

        /// <summary>
        /// Visibility triggers nothing here, so a tab that is started while hidden loads its page
        /// anyway.
        /// </summary>
        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                base.UserVisibleHint = value;
            }
        }

        /// <summary>
        /// Callers do not wait for it; the close and the switch to the home fragment happen after
        /// LoginConfirmation completes.
        /// </summary>
        private async void loadWebView()
        {
            // When the static parameter's string matches, no URL is loaded at all.
            if (BaseViewModel.NavigationParameter != null && BaseViewModel.NavigationParameter.ToString() == "LoggedCancelledKey")
            {
                // Hides the web view while the confirmation runs.
                ViewModel.WebViewVisibility = false;
                await ViewModel.LoginConfirmation();
                ViewModel.CloseCommand.Execute();
                ((TabsRootView)this.Activity).setHomeFragment();
            }
            else
            {
                webView.LoadUrl(ViewModel.NavigatedUrl);
            }
        }


        public MvxBasePresentationAttribute PresentationAttribute(MvvmCross.ViewModels.MvxViewModelRequest request)
        {
            IApplicationLanguage applicationLanguage = Mvx.IoCProvider.Resolve<IApplicationLanguage>();
            // Title key Submission, looked up in the current language on each request.
            string title = applicationLanguage.GetText("Submission");
         
            return new MvxTabLayoutPresentationAttribute
            {
                TabLayoutResourceId = Resource.Id.tabLayout2,
                ViewPagerResourceId = Resource.Id.viewPager2,
                Title = title,
                ActivityHostViewModelType = typeof(VelreRen.Core.ViewModels.TabsRootViewModel)
            };
        }

        public override void setIsFileUploaded()
        {
            // Makes the next OnStart skip its load; OnStart then clears the flag.
            ViewModel.IsFileUploaded = true;
        }
    }
}
