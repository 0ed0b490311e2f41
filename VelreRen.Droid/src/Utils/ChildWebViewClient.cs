/*
 * Mirrors page loads into ChildViewModel's progress, web view and no-internet flags. Starting a
 * page shows progress, an offline error shows the no-internet view, and finishing a page reveals
 * it unless that error happened. Resource loads track the login page, so that a later service URL
 * marks the user as logged in.
 */
using System;
using Android.Graphics;
using Android.Webkit;
using VelreRen.Core.ViewModels.Android;
using MvvmCross;
using MvvmCross.Plugins.Core;
using AppHelper;
using VelreRen.Core.ViewModels;

namespace VelreRen.Droid.Utils
{
    public class ChildWebViewClient : BaseWebClient
    {
        private ChildViewModel ViewModel;
        /// <summary>
        /// Set false only by OnReceivedError when offline and reset by OnPageStarted.
        /// OnPageFinished reads it to keep the web view hidden after an offline error.
        /// </summary>
        private bool isNetworkAvailable;

        /// <summary>
        /// Static, so it is shared by all instances and stays set across pages; nothing in this
        /// class sets it back to false.
        /// </summary>
        public static bool isLoginPageCalled = false;
        public ChildWebViewClient(ChildViewModel viewModel) : base()
        {
            ViewModel = viewModel;
            isNetworkAvailable = true;
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);
            var network = MvvmCross.Mvx.IoCProvider.Resolve<INetwork>();
            // An online error only clears the no-internet view and leaves the web view visibility
            // as it was.
            if (!network.InternetConnectionStatus)
            {
                isNetworkAvailable = false;
                ViewModel.NoInternetVisibility = true;
                ViewModel.WebViewVisibility = false;
            }
            else
            {
                isNetworkAvailable = true;
                ViewModel.NoInternetVisibility = false;
            }
            ViewModel.ProgressBarVisibility = false;
        }
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            // Every navigation loads in this same view. Returning true cancels the original load,
            // so the URL is not loaded twice.
            view.LoadUrl(url);
            return true;
        }
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            ViewModel.ProgressBarVisibility = true;
            ViewModel.WebViewVisibility = false;
            ViewModel.NoInternetVisibility = false;
            isNetworkAvailable = true;
        }
        public override void OnPageFinished(WebView view, string url)
        {
            base.OnLoadResource(view, url);
            RunScript(view);

            ViewModel.ProgressBarVisibility = false;
            if (isNetworkAvailable)
            {
                ViewModel.NoInternetVisibility = false;
                ViewModel.WebViewVisibility = true;
            }
            // Reaching this page loads the navigated menu's service URL next, with progress shown
            // again until that page finishes.
            if (url.Contains("www.linkedin.com/uas/js/xdrpc.html"))
            {
                var serviceUrl = ViewModel.NavigatedMenu.ServiceUrl;
                view.LoadUrl(serviceUrl);
                ViewModel.ProgressBarVisibility = true;
                ViewModel.WebViewVisibility = false;
            }
        }

        /// <summary>
        /// Runs for each resource a page requests, so the order of checks matters: a logged-in
        /// service URL is checked first, then the authorization redirect, then the login page.
        /// </summary>
        public override void OnLoadResource(WebView view, string url)
        {
            ViewModel.NoInternetVisibility = false;
            // Example: a resource containing LoginPageContainUrl first sets the flag, and a later
            // load of exactly ServiceUrl then sets SharedData.IsLoggedUser.
            if (url == ViewModel.NavigatedMenu.ServiceUrl && isLoginPageCalled)
            {
                SharedData.IsLoggedUser = true;
                return;
            }
            else if (url.Contains("linkedInAuthorizationRedirect.jsf"))
            {
                // The view model turns the redirect URL into an apply-job URL that is loaded in
                // its place.
                var applyJobUrl = ViewModel.LinkedinApplyJob(url);
                view.LoadUrl(applyJobUrl);
                ViewModel.ProgressBarVisibility = true;
                ViewModel.WebViewVisibility = false;
                return;
            }
            else if (url.Contains(ViewModel.ServicesConfigurations.LoginPageContainUrl) && !isLoginPageCalled)
            {
                isLoginPageCalled = true;
            }
        }
    }
}
