// Stand-in for Android.Webkit (Mono.Android): a WebView that records every URL or data it loads
// (Loads, Url; LoadData's data read as a data URL's text) and calls its WebViewClient on the
// looper with each URL as a phone's does: OnPageStarted, OnLoadResource, OnPageFinished, or
// OnReceivedError and OnPageFinished when the device's network is off (http and https) or an
// asset is missing. Nothing is fetched. What a page
// itself does is played by the device: NavigateFromPage (a link or redirect:
// ShouldOverrideUrlLoading first), LoadResourceFromPage, ShowFileChooserFromPage
// (WebChromeClient.OnShowFileChooser with an IValueCallback whose answer the screen shows) and
// AskPermissionFromPage (WebChromeClient.OnPermissionRequest, its answer shown the same way).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebView : Android.Widget.AbsoluteLayout
    {
        private readonly List<string> loads = new List<string>();
        private string data;
        private string pageAnswer;
        private int generation;

        public WebView(Context context) : base(context, null)
        {
        }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; private set; }
        public WebChromeClient WebChromeClient { get; private set; }
        public string Url { get; private set; }

        /// <summary>Every URL or data URL loaded, in order (stand-in only).</summary>
        public IReadOnlyList<string> Loads => loads;

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;

        public void LoadUrl(string url) => Load(url, null);

        /// <summary>The data is read as a data URL's text, as on a phone: a '#' ends it and %XX escapes are decoded.</summary>
        public void LoadData(string data, string mimeType, string encoding) => Load("data:" + (mimeType ?? "text/html") + "," + data, Uri.UnescapeDataString((data ?? string.Empty).Split('#')[0]));

        /// <summary>The data is shown as it is.</summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Load(baseUrl ?? "about:blank", data ?? string.Empty);

        public void ClearHistory()
        {
        }

        public void ClearCache(bool includeDiskFiles)
        {
        }

        /// <summary>Runs nothing; the callback (if any) gets "null", as for a script with no result.</summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            if (resultCallback != null)
            {
                Looper.MainLooper.Post(() => resultCallback.OnReceiveValue(new Java.Lang.String("null")));
            }
        }

        private void Load(string url, string data)
        {
            Url = url;
            this.data = data;
            loads.Add(url);
            var mine = ++generation;
            Looper.MainLooper.Post(() => PlayLoad(url, mine));
        }

        private void PlayLoad(string url, int mine)
        {
            var client = WebViewClient;
            if (mine != generation || client == null)
            {
                return;
            }
            client.OnPageStarted(this, url, null);
            if (mine != generation)
            {
                return;
            }
            var failure = FailureOf(url);
            if (failure != null)
            {
                client.OnReceivedError(this, new WebResourceRequest(), new WebResourceError(failure));
            }
            else
            {
                client.OnLoadResource(this, url);
            }
            if (mine == generation)
            {
                client.OnPageFinished(this, url);
            }
        }

        private static string FailureOf(string url)
        {
            const string asset = "file:///android_asset/";
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return Android.App.AndroidHost.NetworkAvailable ? null : "net::ERR_INTERNET_DISCONNECTED";
            }
            var path = url.StartsWith(asset, StringComparison.Ordinal) ? Android.App.AndroidHost.ResourceTable.AssetPath(Uri.UnescapeDataString(url.Substring(asset.Length).Split('?', '#')[0])) : null;
            return path == null || File.Exists(path) ? null : "net::ERR_FILE_NOT_FOUND";
        }

        #region What the page does (played by the device; stand-in only)

        /// <summary>The page navigates (a link, a redirect, a form): ShouldOverrideUrlLoading first.</summary>
        public void NavigateFromPage(string url)
        {
            if (WebViewClient?.ShouldOverrideUrlLoading(this, url) != true)
            {
                Load(url, null);
            }
        }

        /// <summary>The page loads a resource (an image, a script, a frame): OnLoadResource.</summary>
        public void LoadResourceFromPage(string url) => WebViewClient?.OnLoadResource(this, url);

        /// <summary>The page asks for a file: OnShowFileChooser; the screen shows the answer.</summary>
        public void ShowFileChooserFromPage() => WebChromeClient?.OnShowFileChooser(this, new FileCallback(this), new WebChromeClient.FileChooserParams());

        /// <summary>The page asks for the microphone or camera: OnPermissionRequest; the screen shows the answer.</summary>
        public void AskPermissionFromPage(string resource)
        {
            var origin = Url != null && System.Uri.TryCreate(Url, UriKind.Absolute, out var u) ? Android.Net.Uri.Parse(u.GetLeftPart(UriPartial.Authority) + "/") : null;
            var request = new PermissionRequest(this, origin, new[] { resource });
            if (WebChromeClient != null)
            {
                WebChromeClient.OnPermissionRequest(request);
            }
            else
            {
                request.Deny();
            }
        }

        internal void PageAnswer(string text) => pageAnswer = text;

        private sealed class FileCallback : Java.Lang.Object, IValueCallback
        {
            private readonly WebView view;

            public FileCallback(WebView view)
            {
                this.view = view;
            }

            public void OnReceiveValue(Java.Lang.Object value)
            {
                var items = (value as Java.Lang.ObjectArray)?.Items ?? (value == null ? null : new[] { value });
                view.PageAnswer("page got file: " + (items == null ? "nothing (cancelled)" : items.Count == 0 ? "nothing"
                    : string.Join(", ", items.Select(i => (i as Android.Net.Uri)?.LocalPath ?? i?.ToString()))));
            }
        }

        #endregion

        public override string Describe()
        {
            var what = Url == null ? "(nothing loaded)" : data != null ? "data " + Android.App.ScreenText.Quote(Android.Text.Html.FromHtml(data).ToString()) : "url=" + Url;
            return pageAnswer != null ? what + " (" + pageAnswer + ")" : what;
        }

        public override IEnumerable<View> ScreenChildren => Enumerable.Empty<View>();
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool SaveFormData { get; set; } = true;
        public bool AllowContentAccess { get; set; } = true;
        public bool AllowFileAccess { get; set; } = true;
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool SupportZoom { get; private set; } = true;

        public void SetSupportZoom(bool support) => SupportZoom = support;
    }

    public interface IWebResourceRequest
    {
    }

    internal sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
    }

    public class WebResourceError : Java.Lang.Object
    {
        internal WebResourceError(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnLoadResource(WebView view, string url)
        {
        }

        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }
    }

    /// <summary>A page's request for the microphone or camera; the answer is shown on the screen.</summary>
    public class PermissionRequest : Java.Lang.Object
    {
        public const string ResourceAudioCapture = "android.webkit.resource.AUDIO_CAPTURE";
        public const string ResourceVideoCapture = "android.webkit.resource.VIDEO_CAPTURE";

        private readonly WebView view;
        private readonly string[] resources;

        internal PermissionRequest(WebView view, Android.Net.Uri origin, string[] resources)
        {
            this.view = view;
            Origin = origin;
            this.resources = resources;
        }

        public Android.Net.Uri Origin { get; }
        public string[] GetResources() => (string[])resources.Clone();
        public void Grant(string[] granted) => view.PageAnswer("page permission granted: " + string.Join(", ", granted ?? new string[0]));
        public void Deny() => view.PageAnswer("page permission denied");
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        public virtual void OnPermissionRequest(PermissionRequest request) => request.Deny();

        public virtual void OnPermissionRequestCanceled(PermissionRequest request)
        {
        }

        /// <summary>What the page's file input accepts: anything here.</summary>
        public class FileChooserParams : Java.Lang.Object
        {
            internal FileChooserParams()
            {
            }

            public Intent CreateIntent() => new Intent(Intent.ActionGetContent).AddCategory(Intent.CategoryOpenable).SetType("*/*");

            /// <summary>The Uris of a picker's answer, or null when it was cancelled.</summary>
            public static Android.Net.Uri[] ParseResult(int resultCode, Intent data) => resultCode != (int)Android.App.Result.Ok || data?.Data == null ? null : new[] { data.Data };
        }
    }
}
