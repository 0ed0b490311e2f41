/*
 * Runs the auto-login page: it shows progress while pages load, shows the no-internet view when an
 * error happens offline, and strips page chrome when a page finishes. It reports success to
 * AutoLoginViewModel once a resource matching its RedirectUrl loads.
 */
using System;
using Android.Graphics;
using Android.Webkit;
using VelreRen.Core.ViewModels;
using VelreRen.Core.ViewModels.Android;
using MvvmCross;
using MvvmCross.Plugins.Core;

namespace VelreRen.Droid.Utils
{
    public class LoginWebViewClient : BaseWebClient
    {
        private AutoLoginViewModel ViewModel;
        /// <summary>
        /// Limits LoginCallBack to a single call per client instance, even though many resources
        /// can match the redirect URL.
        /// </summary>
        private bool IsCallBackDone;
        /// <summary>
        /// Cleared by OnReceivedError only when offline and reset by OnPageStarted. OnPageFinished
        /// reads it so the web view stays hidden after an offline error.
        /// </summary>
        private bool isNetworkAvailable;
        public LoginWebViewClient(AutoLoginViewModel viewModel) : base()
        {
            ViewModel = viewModel;
            isNetworkAvailable = true;
        }
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            // Navigations stay in this view; returning true stops the system from loading the URL
            // a second time.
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
            // Hides the second matching block as well as the third one that RunScript hides.
            view.EvaluateJavascript("document.getElementsByClassName('block-main-border-fix-responsive-linkedin')[1].style.display = 'none'", null);

            ViewModel.ProgressBarVisibility = false;
            if (isNetworkAvailable)
            {
                ViewModel.NoInternetVisibility = false;
                ViewModel.WebViewVisibility = true;
            }
        }

        public override void OnLoadResource(WebView view, string url)
        {
            base.OnLoadResource(view, url);
            // Contains matches RedirectUrl anywhere in the resource URL, so a redirect with extra
            // query text also counts.
            if (url.Contains(ViewModel.RedirectUrl) && !IsCallBackDone)
            {
                IsCallBackDone = true;
                ViewModel.LoginCallBack(true, "");
            }
        }
    }
}
