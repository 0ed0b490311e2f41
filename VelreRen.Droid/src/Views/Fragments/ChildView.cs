/*
 * Hosts the apply page in the root's frame container: OnCreateView resets view-model flags, wires
 * the web view through the base helpers and adds a retry button; OnStart loads the service URL
 * unless the file picker just returned.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using VelreRen.Core.ViewModels;
using VelreRen.Droid.Utils;

namespace VelreRen.Droid.Views.Fragments
{
    /// <summary>
    /// The apply page of a job, with its LinkedIn and login redirects followed by
    /// ChildWebViewClient.
    /// </summary>
    [MvxFragmentPresentation(typeof(TabsRootViewModel), Resource.Id.frameContainer, true,
        Resource.Animation.slide_in_left, Resource.Animation.slide_out_left,
        Resource.Animation.slide_in_right, Resource.Animation.slide_out_right)]
    [Register("ChildView")]
    public class ChildView : BaseWebViewFragment<ChildViewModel>
    {
        protected override int FragmentId => Resource.Layout.screen_child;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ShowBackButton = true;
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // Visibility flags start false on each creation of the view.
            ViewModel.NoInternetVisibility = false;
            ViewModel.WebViewVisibility = false;
            ViewModel.IsFileUploaded = false;
            // webView must be assigned before handleClearData and setUpWebView, because both use
            // this inherited field.
            webView = view.FindViewById<WebView>(Resource.Id.browserView);
            webView.SetWebViewClient(new ChildWebViewClient(ViewModel));
            handleClearData();
            setUpWebView();

            var btnRetry = view.FindViewById<Button>(Resource.Id.btnRetry);
            // Retry reloads the same service URL that OnStart loads.
            btnRetry.Click += delegate
            {
                webView.LoadUrl(ViewModel.NavigatedMenu.ServiceUrl);
            };

            return view;
        }

        /// <summary>
        /// Loads the apply page on every start but the one right after the file picker.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            // After a picker round trip, fileButtonClicked has set IsFileUploaded through
            // setIsFileUploaded, so this start keeps the page and its pending upload instead of
            // reloading it.
            if (!ViewModel.IsFileUploaded)
            {
                webView.LoadUrl(ViewModel.NavigatedMenu.ServiceUrl);
            }
            else
            {
                // Cleared so the next ordinary start reloads the page again.
                ViewModel.IsFileUploaded = false;
            }
        }

        public override void setIsFileUploaded()
        {
            ViewModel.IsFileUploaded = true;
        }
    }
}
