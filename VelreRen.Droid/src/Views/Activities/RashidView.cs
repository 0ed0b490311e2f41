/*
 * Shows the login web page for the RashidViewModel's ServiceUrl. On API 23 and above it first asks
 * for the microphone permission, and it loads the page whether or not that is granted. The page is
 * driven by RashidWebViewClient, which reports into the view model. In-page permission requests go
 * to MyWebChromeClient, which grants them only when the request comes from the service's own
 * scheme and host. Back presses run the view model's cancel-login command instead of the default
 * behaviour.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AppHelper;
using VelreRen.Core.ViewModels;
using VelreRen.Core.ViewModels.Android;
using VelreRen.Droid.Utils;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System.Diagnostics;
using Android;
using Android.Support.V4.App;

namespace VelreRen.Droid.Views.Activities
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/AppTheme.Login", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class RashidView : MvxAppCompatActivity<RashidViewModel>
    {
        private const string FRAGMENT_DIALOG = "dialog";
        private WebView mWebView;
        private PermissionRequest mPermissionRequest;
        private MyWebChromeClient mWebChromeClient;
        const int requestPermissionsConst = 0;
        string mHtmlContent = "";
        /// <summary>
        /// The permissions asked for in OnCreate, answered in OnRequestPermissionsResult.
        /// </summary>
        readonly string[] AppPermissions =
        {
            Manifest.Permission.RecordAudio
        };
        public RashidView()
        {
            // This runs in the constructor because an override configuration has to be applied
            // before the activity first reads its resources.
            LocaleUtils.updateConfig(this);
            mWebChromeClient = new MyWebChromeClient(this);
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.RashidView);
            OverridePendingTransition(Resource.Animation.fadein, Resource.Animation.fadeout);
            // Below API 23 permissions are granted at install time, so the page loads straight
            // away.
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.RecordAudio) == Permission.Granted)
                { LoadWebView(); }
                else
                    RequestPermissions(AppPermissions, requestPermissionsConst);
            }
            else
            {
                LoadWebView();
            }

        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            switch (requestCode)
            {
                // Only the code used in OnCreate is handled; other request codes are ignored.
                case requestPermissionsConst:
                    {
                        if (grantResults != null && grantResults.Length > 0 && (grantResults[0] == Permission.Granted))
                        {
                            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.RecordAudio) == Permission.Granted)
                            {
                                // The permission is checked again before loading, so the page
                                // loads only when it is really granted.
                                LoadWebView();
                            }
                        }
                        else
                        {
                            // On denial the user is told, but the page still loads, just without
                            // microphone access.
                            Toast.MakeText(this, "Permission Not Granted", ToastLength.Short).Show();
                            LoadWebView();
                        }
                        break;
                    }
            }
        }
        private void LoadWebView()
        {
           
            // The loader WebView is optional in the layout. When present, it gets a background
            // colour and shows a bundled local page.
            var webViewLoader = FindViewById<WebView>(Resource.Id.webViewLoader);
            if (webViewLoader != null)
            {
                webViewLoader.SetBackgroundColor(new Color(ContextCompat.GetColor(this, Resource.Color.progressShadow)));
                webViewLoader.LoadUrl("file:///android_asset/image_loader.html");
            }
            mWebView = FindViewById<WebView>(Resource.Id.mWebView);
            mWebView.SetWebChromeClient(mWebChromeClient);
            mWebView.SetWebViewClient(new RashidWebViewClient(ViewModel));
            // For a user who is not logged in, the cache and history are cleared first so no
            // earlier session content is reused.
            if (!SharedData.IsLoggedUser)
            {
                mWebView.ClearCache(true);
                mWebView.ClearHistory();
            }
            // Both views start hidden; the web view client shows them as the page reports progress
            // or errors.
            ViewModel.WebViewVisibility = false;
            ViewModel.NoInternetVisibility = false;
            WebSettings settings = mWebView.Settings;
            settings.JavaScriptEnabled = true;
            settings.DomStorageEnabled = true;
            settings.SaveFormData = true;
            settings.AllowContentAccess = true;
            settings.AllowFileAccess = true;
            settings.AllowFileAccessFromFileURLs = true;
            settings.SetSupportZoom(true);
            settings.BuiltInZoomControls = true;
            mWebView.Clickable = true;
            mWebView.ScrollBarStyle = ScrollbarStyles.InsideInset;
            mWebView.ScrollbarFadingEnabled = false;
            var txtTermsAndConditions = FindViewById<TextView>(Resource.Id.txtTermsAndConditions);
            txtTermsAndConditions.Visibility = ViewStates.Visible;
            // The retry button is optional and reloads the same ServiceUrl.
            Button btnRetry = FindViewById<Button>(Resource.Id.btnRetry);
            if (btnRetry != null)
            {
                btnRetry.Click += delegate {
                    mWebView.LoadUrl(ViewModel.ServiceUrl);
                };
            }
            mWebView.LoadUrl(ViewModel.ServiceUrl);

        }
        protected override void OnStart()
        {
            base.OnStart();
        }
        /// <summary>
        /// base.OnBackPressed is not called, so closing the screen is left to the cancel command.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel.CancelLoginCommand.Execute();
        }

        private class MyWebChromeClient : WebChromeClient
        {
            private readonly RashidView mRashidView;

            public MyWebChromeClient(RashidView rashidView)
            {
                mRashidView = rashidView;
            }

            public override void OnPermissionRequest(PermissionRequest request)
            {
                Android.Util.Log.Info(TAG, "onPermissionRequest");
                // The request is stored on the activity before it is decided.
                mRashidView.mPermissionRequest = request;
                // Only requests from the service origin get the resources they asked for; every
                // other origin is denied.
                if (IsServiceOrigin(request.Origin))
                {
                    mRashidView.mPermissionRequest.Grant(mRashidView.mPermissionRequest.GetResources());
                }
                else
                {
                    mRashidView.mPermissionRequest.Deny();
                }
            }

            /// <summary>
            /// Returns false when the origin or ServiceUrl is missing. Otherwise it compares scheme
            /// and host case-insensitively, so the port and path play no part.
            /// </summary>
            private bool IsServiceOrigin(Android.Net.Uri origin)
            {
                var serviceUrl = mRashidView.ViewModel?.ServiceUrl;
                if (origin == null || string.IsNullOrEmpty(serviceUrl))
                    return false;
                var service = Android.Net.Uri.Parse(serviceUrl);
                return service != null
                    && string.Equals(origin.Scheme, service.Scheme, System.StringComparison.OrdinalIgnoreCase)
                    && string.Equals(origin.Host, service.Host, System.StringComparison.OrdinalIgnoreCase);
            }

            public override void OnPermissionRequestCanceled(PermissionRequest request)
            {
                Android.Util.Log.Info(TAG, "onPermissionRequestCanceled");
            }
        }

        static string TAG = nameof(RashidView);
    }
}
