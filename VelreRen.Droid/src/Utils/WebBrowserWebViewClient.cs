/*
 * Tracks page loads for WebBrowserViewModel. OnPageStarted shows progress and hides the page,
 * OnReceivedError switches to the no-internet view only when the device is offline, and
 * OnPageFinished runs RunScript and reveals the page unless that offline error happened. Resource
 * loads are checked against the authorization redirect and the login-page URL.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Webkit;
using VelreRen.Core.ViewModels.Android;
using MvvmCross;
using MvvmCross.Plugins.Core;
using AppHelper;
using VelreRen.Core.ViewModels;

namespace VelreRen.Droid.Utils
{
    /// <summary>
    /// Drives the general browser's web view: same progress and no-internet handling as the child
    /// client, plus LinkedIn profile and login redirects and job links.
    /// </summary>
    class WebBrowserWebViewClient : BaseWebClient
    {
        private WebBrowserViewModel ViewModel;
        /// <summary>
        /// Cleared only when an error occurs offline and reset at each page start; OnPageFinished
        /// reads it before revealing the web view.
        /// </summary>
        private bool isNetworkAvailable;
        public WebBrowserWebViewClient(WebBrowserViewModel viewModel) : base()
        {
            ViewModel = viewModel;
            isNetworkAvailable = true;
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);
            var network = MvvmCross.Mvx.IoCProvider.Resolve<INetwork>();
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
            // Every navigation loads in this view; returning true cancels the original load.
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
            RunScript(view);

            ViewModel.ProgressBarVisibility = false;
            if (isNetworkAvailable)
            {
                ViewModel.NoInternetVisibility = false;
                ViewModel.WebViewVisibility = true;
            }
            // Any URL containing "jobid" opens job details, each time such a page finishes.
            if (url.Contains("jobid"))
            {
                ViewModel.NavigateToJobDetails(url);
            }
        }
        public override void OnLoadResource(WebView view, string url)
        {
            // Every resource load clears the no-internet view, including loads that follow an
            // offline error.
            ViewModel.NoInternetVisibility = false;
            if (url.Contains("linkedInAuthorizationRedirect.jsf"))
            {
                // The view model turns the redirect URL into a profile URL that is loaded in its
                // place.
                var profileUrl = ViewModel.LinkedinProfile(url);
                view.LoadUrl(profileUrl);
                ViewModel.ProgressBarVisibility = true;
                ViewModel.WebViewVisibility = false;
                return;
            }
            else if (url.Contains(ViewModel.ServicesConfigurations.LoginPageContainUrl))
            {
                ViewModel.ProgressBarVisibility = true;
                ViewModel.WebViewVisibility = false;
                ViewModel.LoginCommand.Execute(url);
            }
        }
    }
}
