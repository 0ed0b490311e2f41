/*
 * Shows the page for the menu item in ViewModel.NavigatedMenu. When IsWebPageOpen is true it loads
 * the remote ServiceUrl with a WebBrowserWebViewClient; otherwise it loads a bundled file from the
 * app's asset folder. Unlike the tab views, it is a full fragment in TabsRootViewModel's frame
 * container and is added to the back stack. OnCreateView loads the page, and OnStart loads it
 * again unless setIsFileUploaded asked to skip one start or the navigation parameter reports a
 * cancelled login.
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
using Android.Support.V7.App;
using Android.Net;

using VelreRen.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.Webkit;
using VelreRen.Droid.Utils;

namespace VelreRen.Droid.Views.Fragments
{
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.frameContainer, true,
        Resource.Animation.slide_in_left, Resource.Animation.slide_out_left,
        Resource.Animation.slide_in_right, Resource.Animation.slide_out_right)]
    [Register("WebBrowserView")]
    public class WebBrowserView : BaseWebViewFragment<WebBrowserViewModel>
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

            // Assigned before the branches below, which all call LoadUrl on it.
            webView = view.FindViewById<WebView>(Resource.Id.browserView);

            ViewModel.NoInternetVisibility = false;
            ViewModel.WebViewVisibility = false;
            // Reset so that only a later setIsFileUploaded call can make OnStart skip a load.
            ViewModel.IsFileUploaded = false;

            if (ViewModel.NavigatedMenu.IsWebPageOpen)
            {
                // The custom client and handleClearData are used only for remote pages; asset
                // pages keep the default client.
                webView.SetWebViewClient(new WebBrowserWebViewClient(ViewModel));
                handleClearData();
                webView.LoadUrl(ViewModel.NavigatedMenu.ServiceUrl);
            }
            else
            {
                webView.LoadUrl("file:///android_asset/" + ViewModel.NavigatedMenu.ServiceUrl);
                // Asset pages are marked visible at once; for remote pages WebViewVisibility stays
                // false here.
                ViewModel.WebViewVisibility = true;
            }
            
            
            // Runs after the first LoadUrl in both branches.
            setUpWebView();


            var btnRetry = view.FindViewById<Button>(Resource.Id.btnRetry);
            btnRetry.Click += delegate
            {
                // Retry always loads ServiceUrl as given, without the asset prefix, even for asset
                // pages.
                webView.LoadUrl(ViewModel.NavigatedMenu.ServiceUrl);
            };

            return view;
        }

        /// <summary>
        /// On a fresh view, the page is requested twice: once in OnCreateView and again here. The
        /// steps after the await run once LoginConfirmation completes.
        /// </summary>
        public override async void OnStart()
        {
            base.OnStart();

            if (!ViewModel.IsFileUploaded)
            {
                // A cancelled login closes the view model here without switching the activity to
                // its home fragment.
                if (BaseViewModel.NavigationParameter != null && BaseViewModel.NavigationParameter.ToString() == "LoggedCancelledKey")
                {
                    ViewModel.WebViewVisibility = false;
                    await ViewModel.LoginConfirmation();
                    ViewModel.CloseCommand.Execute();
                }
                else if (ViewModel.NavigatedMenu.IsWebPageOpen)
                {
                    // The branches repeat OnCreateView's choice of remote or asset URL.
                    webView.LoadUrl(ViewModel.NavigatedMenu.ServiceUrl);
                }
                else
                {
                    webView.LoadUrl("file:///android_asset/" + ViewModel.NavigatedMenu.ServiceUrl);
                    ViewModel.WebViewVisibility = true;
                }
            }
            else
            {
                // Skips this one load and clears the flag, so the next start loads again.
                ViewModel.IsFileUploaded = false;
            }
        }

        public override void setIsFileUploaded()
        {
            // Checked and cleared by the next OnStart.
            ViewModel.IsFileUploaded = true;
        }
    }
}
