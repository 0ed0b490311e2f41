/*
 * Runs the auto-login page in a WebView inside a portrait activity. OnCreate shows an animated
 * loader from the app assets, wires a LoginWebViewClient to the view model, clears cached pages
 * when no user is logged in, and enables JavaScript, DOM storage and file access. The page itself
 * loads in OnStart from ViewModel.ServiceUrl, and the reload button loads that same URL again.
 * Back cancels the login through the view model instead of closing the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AppHelper;
using VelreRen.Core.ViewModels;
using VelreRen.Droid.Utils;
using MvvmCross;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugins.Core;

namespace VelreRen.Droid.Views.Activities
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/AppTheme.Login", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale))]
    public class AutoLoginView : MvxAppCompatActivity<AutoLoginViewModel>
    {
		/// <summary>
		/// Set in OnCreate and read by OnStart and by the reload handler, so OnCreate must run
		/// before either of them.
		/// </summary>
		WebView webView;
		public AutoLoginView()
        {
			LocaleUtils.updateConfig(this);			
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.screen_autologin);
            OverridePendingTransition(Resource.Animation.animate_slide_up_enter, Resource.Animation.fade_out);

            WebView webViewLoader = FindViewById<WebView>(Resource.Id.webViewLoader);
            if (webViewLoader != null)
            {
                // The loader takes its background colour from resources before the bundled page is
                // loaded.
                webViewLoader.SetBackgroundColor(new Color(ContextCompat.GetColor(this, Resource.Color.loaderbackgoundcolor)));
                webViewLoader.LoadUrl("file:///android_asset/image_loader.html");
            }

            webView = FindViewById<WebView>(Resource.Id.webview);
            webView.SetWebViewClient(new LoginWebViewClient(ViewModel));
            // With no logged user, cache and history are cleared so that pages from an earlier
            // session are not reused.
            if (!SharedData.IsLoggedUser)
            {
                webView.ClearCache(true);
                webView.ClearHistory();
            }
            // Both panels start hidden each time the screen is built.
            ViewModel.WebViewVisibility = false;
            ViewModel.NoInternetVisibility = false;
            var settings = webView.Settings;
            settings.JavaScriptEnabled = true;
            settings.DomStorageEnabled = true;
            settings.SaveFormData = true;
            settings.AllowContentAccess = true;
            settings.AllowFileAccess = true;
            settings.AllowFileAccessFromFileURLs = true;
            settings.SetSupportZoom(true);
            settings.BuiltInZoomControls = true;
            webView.Clickable = true;
            webView.ScrollBarStyle = ScrollbarStyles.OutsideInset;
            webView.ScrollbarFadingEnabled = false;
            TextView txtClose = FindViewById<TextView>(Resource.Id.txtClose);
            txtClose.Visibility = ViewStates.Visible;
            Button btnReload = FindViewById<Button>(Resource.Id.btnReload);
            // The layout may lack a reload button, so the handler is attached only when one is
            // found.
            if (btnReload != null)
            {
                btnReload.Click += delegate
                {
                    // Reload always goes back to the start URL, not to the page the user had
                    // reached.
                    webView.LoadUrl(ViewModel.ServiceUrl);
                };
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Only the first start loads the page; a restart keeps what the user entered.
            if (webView.Url == null)
            {
                webView.LoadUrl(ViewModel.ServiceUrl);
            }
        }

        public override void OnBackPressed()
        {
            // Replaces the default back behaviour; closing is left to CancelLoginCommand.
            ViewModel.CancelLoginCommand.Execute();
        }
    }
}
