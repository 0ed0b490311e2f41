/*
 * Maps a WebView's page lifecycle onto the view model's progress, web-view and no-internet
 * visibility flags. OnPageStarted resets everything to a loading state. OnReceivedError checks the
 * INetwork connection status and records the result in isNetworkAvailable. OnPageFinished then
 * shows the page only if that flag is still true. Separately, any loaded resource whose URL
 * contains the configured login fragment hides the page and runs LoginCommand with that URL.
 */
using Android.Graphics;
using Android.Util;
using Android.Webkit;
using VelreRen.Core.ViewModels;
using MvvmCross.IoC;
using MvvmCross.Plugins.Core;
using System;
using System.Linq;

namespace VelreRen.Droid.Utils
{
    public class JobCartWebViewClient : BaseWebClient
    {
        private BaseViewModel ViewModel;

        /// <summary>
        /// This flag is shared between callbacks. OnPageStarted sets it true, OnReceivedError may
        /// set it false, and OnPageFinished reads it.
        /// </summary>
        private bool isNetworkAvailable;
        public JobCartWebViewClient(BaseViewModel viewModel)
        {
            ViewModel = viewModel;
            isNetworkAvailable = true;
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);
            var network = MvxIoCProvider.Instance.Resolve<INetwork>();
            // Trace: with the device offline, an error sets the flag false and shows the
            // no-internet view. The later OnPageFinished then turns the progress bar off but
            // leaves the WebView hidden.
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
            // The progress bar is hidden on any error, online or not.
            ViewModel.ProgressBarVisibility = false;

        }
        /// <summary>
        /// Every navigation is loaded in this same WebView, and returning true stops the default
        /// handling.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            view.LoadUrl(url);
            return true;
        }

        /// <summary>
        /// Each page start is treated as a fresh attempt, clearing a previous offline state.
        /// </summary>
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
            // RunScript comes from the base client and runs before the visibility flags change.
            RunScript(view);
            ViewModel.ProgressBarVisibility = false;
            if (isNetworkAvailable)
            {
                ViewModel.NoInternetVisibility = false;
                ViewModel.WebViewVisibility = true;
            }
        }

        /// <summary>
        /// This runs for every resource, so the no-internet view is cleared as soon as anything
        /// loads.
        /// </summary>
        public override void OnLoadResource(WebView view, string url)
        {
            ViewModel.NoInternetVisibility = false;
            // This is a substring match, so any resource URL containing LoginPageContainUrl
            // triggers the login command, possibly more than once per page.
            if (url.Contains(ViewModel.ServicesConfigurations.LoginPageContainUrl))
            {
                ViewModel.ProgressBarVisibility = true;
                ViewModel.WebViewVisibility = false;
                ViewModel.LoginCommand.Execute(url);
            }
        }

    }

}
