using Android.App;
using Android.Content;
using Android.Webkit;
using AppHelper;
using MvvmCross.ViewModels;
using VelreRen.Droid.Helper;
using VelreRen.Droid.Utils;

namespace VelreRen.Droid.Views.Fragments
{
    /// <summary>
    /// Base for the fragments that show a portal page: the web view's settings, the session of a
    /// signed-out user cleared, and the page's file chooser. Subclasses assign webView before
    /// calling handleClearData and setUpWebView.
    /// </summary>
    public abstract class BaseWebViewFragment<TViewModel> : BaseFragment<TViewModel>, FileSelectedCallBack
        where TViewModel : class, IMvxViewModel
    {
        protected WebView webView;
        IValueCallback filePathCallback;

        protected void handleClearData()
        {
            if (!SharedData.IsLoggedUser)
            {
                webView.ClearCache(true);
                webView.ClearHistory();
            }
        }

        protected void setUpWebView()
        {
            var settings = webView.Settings;
            settings.JavaScriptEnabled = true;
            settings.DomStorageEnabled = true;
            settings.AllowFileAccess = true;
            webView.SetWebChromeClient(new CustomChromeClient(null, Activity, this));
        }

        /// <summary>
        /// The page is kept while the picker is open: the start that follows the picker skips its
        /// reload.
        /// </summary>
        public void fileButtonClicked(WebChromeClient.FileChooserParams fileChooserParams, IValueCallback filePathCallback)
        {
            this.filePathCallback = filePathCallback;
            setIsFileUploaded();
            StartActivityForResult(fileChooserParams.CreateIntent(), CustomChromeClient.FILECHOOSER_RESULTCODE);
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == CustomChromeClient.FILECHOOSER_RESULTCODE && filePathCallback != null)
            {
                filePathCallback.OnReceiveValue(WebChromeClient.FileChooserParams.ParseResult((int)resultCode, data));
                filePathCallback = null;
            }
        }

        public virtual void setIsFileUploaded()
        {
        }
    }
}
