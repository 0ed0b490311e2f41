/*
 * Shows the referrals web page as a tab in TabsRootViewModel's second tab strip (tabLayout2,
 * viewPager2). OnCreateView resets the view-model flags, attaches a JobCartWebViewClient and
 * prepares the WebView. loadWebView then runs when the tab becomes visible or starts while
 * visible. It either loads NavigatedUrl or, when the navigation parameter reports a cancelled
 * login, asks for confirmation, closes and sends the activity to its home fragment. A set
 * IsFileUploaded makes it skip exactly one load and then clears itself.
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
    [Register("ReferralsView")]
    public class ReferralsView : BaseWebViewFragment<ReferralsViewModel>, IMvxOverridePresentationAttribute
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

            // All three flags are reset each time the view is made; with IsFileUploaded false, the
            // first load is not skipped.
            ViewModel.NoInternetVisibility = false;
            ViewModel.WebViewVisibility = false;
            ViewModel.IsFileUploaded = false;
            // webView is a base-class field; the UserVisibleHint setter checks it for null, so no
            // load happens before this assignment.
            webView = view.FindViewById<WebView>(Resource.Id.browserView);
            webView.SetWebViewClient(new JobCartWebViewClient(ViewModel));
            // Both base helpers run after the client is attached.
            handleClearData();
            setUpWebView();

            var btnRetry = view.FindViewById<Button>(Resource.Id.btnRetry);
            btnRetry.Click += delegate
            {
                // Retry reloads NavigatedUrl directly, without loadWebView's upload and login
                // checks.
                webView.LoadUrl(ViewModel.NavigatedUrl);
            };

            return view;
        }

        /// <summary>
        /// Loading follows tab visibility. A ViewPager creates neighbouring tabs ahead of time, so
        /// this waits until the tab is actually shown; a shown tab also loads on OnStart, when its
        /// view was made after it was shown or the login screen has closed.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            if (UserVisibleHint)
            {
                loadWebView();
            }
        }

        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                base.UserVisibleHint = value;
                // Worked case: if the ViewPager shows this tab before OnCreateView has run,
                // webView is null, nothing loads here, and OnStart loads instead.
                if (value && webView != null)
                {
                    loadWebView();
                }

            }
        }

        /// <summary>
        /// Callers do not wait for it; the steps after the await run once LoginConfirmation
        /// completes.
        /// </summary>
        private async void loadWebView()
        {
            // A set flag skips exactly one load and is cleared in the else branch, so the next
            // visibility change or OnStart loads normally.
            if (!ViewModel.IsFileUploaded)
            {
                // Compares the string form of the static BaseViewModel.NavigationParameter, which
                // is read across view models.
                if (BaseViewModel.NavigationParameter != null && BaseViewModel.NavigationParameter.ToString() == "LoggedCancelledKey")
                {
                    // Hides the web view while the confirmation runs.
                    ViewModel.WebViewVisibility = false;
                    await ViewModel.LoginConfirmation();
                    // After closing, the host is cast to TabsRootView, the activity type this tab
                    // is presented in, to show its home fragment.
                    ViewModel.CloseCommand.Execute();
                    ((TabsRootView)this.Activity).setHomeFragment();
                }
                else
                {
                    webView.LoadUrl(ViewModel.NavigatedUrl);
                }

            }
            else
            {

                ViewModel.IsFileUploaded = false;
            }

        }


        public MvxBasePresentationAttribute PresentationAttribute(MvvmCross.ViewModels.MvxViewModelRequest request)
        {
            IApplicationLanguage applicationLanguage = Mvx.IoCProvider.Resolve<IApplicationLanguage>();
            // Title key Referrals, looked up in the current language on each presentation request.
            string title = applicationLanguage.GetText("Referrals");
         

            return new MvxTabLayoutPresentationAttribute
            {
                TabLayoutResourceId = Resource.Id.tabLayout2,
                ViewPagerResourceId = Resource.Id.viewPager2,
                Title = title,
                ActivityHostViewModelType = typeof(VelreRen.Core.ViewModels.TabsRootViewModel)
            };
        }

        /// <summary>
        /// Sets the flag that loadWebView checks; the next load attempt clears it.
        /// </summary>
        public override void setIsFileUploaded()
        {
            ViewModel.IsFileUploaded = true;
        }
    }
}
