/*
 * Shows RashidViewModel pages with the same progress, offline-error and script handling as the
 * login client. When a finished page's URL contains "jobid", the URL is passed to the view model
 * to open job details.
 */
using System;
using Android.Graphics;
using Android.Webkit;
using VelreRen.Core.ViewModels.Android;
using MvvmCross;
using MvvmCross.Plugins.Core;

namespace VelreRen.Droid.Utils
{
    public class RashidWebViewClient : BaseWebClient
    {
        private RashidViewModel ViewModel;
        private bool IsCallBackDone;
        /// <summary>
        /// Cleared only by an offline error and reset by OnPageStarted; OnPageFinished reads it
        /// before revealing the web view.
        /// </summary>
        private bool isNetworkAvailable;
        public RashidWebViewClient(RashidViewModel viewModel) : base()
        {
            ViewModel = viewModel;
            isNetworkAvailable = true;
        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            // Every navigation loads in this view; returning true cancels the system's own load of
            // the URL.
            view.LoadUrl(url);
            return true;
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
            base.OnPageFinished(view, url);
            RunScript(view);
            // Hides the second matching block in addition to the third one that RunScript hides.
            view.EvaluateJavascript("document.getElementsByClassName('block-main-border-fix-responsive-linkedin')[1].style.display = 'none'", null);

            ViewModel.ProgressBarVisibility = false;
            if (isNetworkAvailable)
            {
                ViewModel.NoInternetVisibility = false;
                ViewModel.WebViewVisibility = true;
            }
            // This is a plain substring test, so "jobid" anywhere in the URL, such as in a query
            // string, triggers navigation each time such a page finishes.
            if (url.Contains("jobid"))
            {
                ViewModel.NavigateToJobDetails(url);
            }
        }

        public override void OnLoadResource(WebView view, string url)
        {
            base.OnLoadResource(view, url);
        }
    }
}
