/*
 * Shows the happiness meter page in a WebView, in a fragment that slides into
 * happiness_content_frame of the TabsRootViewModel host. The URL comes from the service
 * configuration with the language code filled in. Tab4WebViewClient turns page events into the
 * view model's progress, no-internet and web view visibility flags. Back returns the host activity
 * to its last selected fragment, and both the reload button and ReLoadUrl load the same URL again.
 */
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using VelreRen.Core.ViewModels;
using VelreRen.Droid.Views.Activities;
using MvvmCross;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugins.Core;

namespace VelreRen.Droid.Views.Fragments
{
    /// <summary>
    /// The four animations cover entering, leaving and both directions of a back-stack pop; the tag
    /// identifies this fragment in the fragment manager.
    /// </summary>
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.happiness_content_frame, false, ActivityHostViewModelType = typeof(TabsRootViewModel), EnterAnimation = Resource.Animation.animate_slide_up_enter, ExitAnimation = Resource.Animation.animate_slide_down_exit, PopEnterAnimation = Resource.Animation.animate_slide_down_enter, PopExitAnimation = Resource.Animation.animate_slide_up_exit, Tag = "happiness_tab")]
    [Register("Tab4View")]
    public class Tab4View : MvxFragment<Tab4ViewModel>
    {
        /// <summary>
        /// OnCreateView sets both fields, and ReLoadUrl depends on them.
        /// </summary>
        public WebView webView;
        public string loadUrl;

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // The base result is discarded; this fragment inflates its own layout, so
            // BaseFragment's loader and back-image handling do not apply here.
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.screen_tab4, null);
            View btnBack = view.FindViewById<View>(Resource.Id.back_to);
            // The handler casts the host activity to TabsRootView, so this fragment must be hosted
            // there.
            btnBack.Click += delegate
            {
                ((TabsRootView)Activity).setLastSelectedFragment();
            };

            webView = view.FindViewById<WebView>(Resource.Id.webView);
            webView.SetWebViewClient(new Tab4WebViewClient(ViewModel));
            loadUrl = ViewModel.ServicesConfigurations.HappinessMeterUrl;
            // The configured URL is a format string whose {0} takes the language code. For a
            // template like "x/{0}/meter", an RTL language gives "x/ar/meter" and any other gives
            // "x/en/meter".
            loadUrl = ViewModel.ApplicationLanguage.IsRTL ? string.Format(loadUrl, "ar") : string.Format(loadUrl, "en");
            webView.LoadUrl(loadUrl);
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.SetSupportZoom(true);
            webView.ScrollBarStyle = Android.Views.ScrollbarStyles.OutsideInset;
            webView.ScrollbarFadingEnabled = false;
            ViewModel.WebViewVisibility = true;

            Button btnReload = view.FindViewById<Button>(Resource.Id.btnReload);
            btnReload.Click += delegate
            {
                // Resets both panels before reloading so that an earlier no-internet screen is
                // hidden.
                ViewModel.WebViewVisibility = true;
                ViewModel.NoInternetVisibility = false;
                webView.LoadUrl(loadUrl);
            };
            return view;
        }

        /// <summary>
        /// Loads the stored URL again; if called before OnCreateView, webView would still be null.
        /// </summary>
        public void ReLoadUrl()
        {
            webView.LoadUrl(loadUrl);
        }
    }

    /// <summary>
    /// Relays WebView events for Tab4View to the flags of its Tab4ViewModel.
    /// </summary>
    public class Tab4WebViewClient : WebViewClient
    {
        private Tab4ViewModel ViewModel;
        private bool IsCallBackDone = false;

        public Tab4WebViewClient(Tab4ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);
            var network = Mvx.IoCProvider.Resolve<INetwork>();
            // An error while offline swaps the web view for the no-internet panel. Any other error
            // only hides that panel and leaves the web view as it was.
            if (!network.InternetConnectionStatus)
            {
                ViewModel.NoInternetVisibility = true;
                ViewModel.WebViewVisibility = false;
            }
            else
            {
                ViewModel.NoInternetVisibility = false;
            }
            // The spinner is hidden after any error, whichever branch ran.
            ViewModel.ProgressBarVisibility = false;
        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            // Every link opens in this same WebView; returning true stops the default handling.
            view.LoadUrl(url);
            return true;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            ViewModel.ProgressBarVisibility = false;
        }

        public override void OnLoadResource(WebView view, string url)
        {
            base.OnLoadResource(view, url);
            // Each resource request turns the spinner on, and OnPageFinished turns it off again.
            ViewModel.ProgressBarVisibility = true;
        }
    }
}
