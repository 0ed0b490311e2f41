// Stand-in for Android.Webkit (Mono.Android): a WebView that records every URL or data it loads
// (Loads, Url, LastData; CanGoBack/GoBack over its history) and the scripts it evaluates, and calls
// its WebViewClient on the looper with each URL as a phone's does: OnPageStarted, OnLoadResource,
// OnPageFinished, or OnReceivedError and OnPageFinished when the device's network is off (http and
// https) or an asset is missing. Nothing is fetched. What a page itself does is played by the
// device: NavigateFromPage (a link or redirect: ShouldOverrideUrlLoading first), LoadResourceFromPage,
// ShowFileChooserFromPage (WebChromeClient.OnShowFileChooser with an IValueCallback whose answer
// is recorded) and AskPermissionFromPage (WebChromeClient.OnPermissionRequest).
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

    public enum ClientError
    {
        Unknown = -1,
        HostLookup = -2,
        Connect = -6,
        Timeout = -8,
        FileNotFound = -14,
    }

    public enum CacheModes
    {
        Default = -1,
        CacheElseNetwork = 1,
        NoCache = 2,
        CacheOnly = 3,
    }

    public enum ChromeFileChooserMode
    {
        Open = 0,
        OpenMultiple = 1,
        Save = 3,
    }

    public class WebView : Android.Widget.AbsoluteLayout
    {
        private readonly List<string> loads = new List<string>();
        private readonly List<string> history = new List<string>();
        private readonly List<string> scripts = new List<string>();
        private readonly List<string> pageEvents = new List<string>();
        private int generation;

        public WebView(Context context) : base(context)
        {
        }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected WebView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; private set; }
        public WebChromeClient WebChromeClient { get; private set; }
        public string Url { get; private set; }
        public string OriginalUrl => Url;
        public string Title { get; private set; }
        public int Progress { get; private set; }
        public bool IsDestroyed { get; private set; }

        /// <summary>Every URL or data URL loaded, in order (stand-in only).</summary>
        public IReadOnlyList<string> Loads => loads;

        /// <summary>The data of the last LoadData / LoadDataWithBaseURL, or null after a URL (stand-in only).</summary>
        public string LastData { get; private set; }
        public string LastMimeType { get; private set; }

        /// <summary>Scripts given to EvaluateJavascript, in order (stand-in only).</summary>
        public IReadOnlyList<string> Scripts => scripts;

        /// <summary>What the device played on the page and how the app answered (stand-in only).</summary>
        public IReadOnlyList<string> PageEvents => pageEvents;

        /// <summary>True from a load's start until its OnPageFinished (stand-in only).</summary>
        public bool IsLoading { get; private set; }

        public static void SetWebContentsDebuggingEnabled(bool enabled)
        {
        }

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;

        public virtual void LoadUrl(string url) => Load(url, null, null);

        public virtual void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) => Load(url, null, null);

        public void PostUrl(string url, byte[] postData) => Load(url, null, null);

        public void LoadData(string data, string mimeType, string encoding)
        {
            Load("data:" + (mimeType ?? "text/html") + "," + data, data, mimeType ?? "text/html");
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Load(string.IsNullOrEmpty(baseUrl) ? "about:blank" : baseUrl, data, mimeType ?? "text/html");
        }

        public void Reload()
        {
            if (Url != null)
            {
                Start(Url, LastData, LastMimeType, false);
            }
        }

        public void StopLoading()
        {
            generation++;
            IsLoading = false;
        }

        public bool CanGoBack() => history.Count > 1;

        public void GoBack()
        {
            if (history.Count > 1)
            {
                history.RemoveAt(history.Count - 1);
                var previous = history[history.Count - 1];
                Start(previous, null, null, false);
            }
        }

        public bool CanGoForward() => false;

        public void ClearHistory()
        {
            var current = history.LastOrDefault();
            history.Clear();
            if (current != null)
            {
                history.Add(current);
            }
        }

        public void ClearCache(bool includeDiskFiles)
        {
        }

        public void ClearFormData()
        {
        }

        public void ClearSslPreferences()
        {
        }

        public void ClearMatches()
        {
        }

        public void OnPause()
        {
        }

        public void OnResume()
        {
        }

        public void Destroy()
        {
            generation++;
            IsDestroyed = true;
        }

        public void AddJavascriptInterface(Java.Lang.Object @object, string name)
        {
        }

        public void RemoveJavascriptInterface(string name)
        {
        }

        /// <summary>Records the script; the callback (if any) gets "null", as for a script with no result.</summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            scripts.Add(script);
            if (resultCallback != null)
            {
                Looper.MainLooper.Post(() => resultCallback.OnReceiveValue(new Java.Lang.String("null")));
            }
        }

        private void Load(string url, string data, string mimeType)
        {
            Start(url, data, mimeType, true);
        }

        private void Start(string url, string data, string mimeType, bool addToHistory)
        {
            Url = url;
            LastData = data;
            LastMimeType = mimeType;
            loads.Add(url);
            if (addToHistory && (history.Count == 0 || history[history.Count - 1] != url))
            {
                history.Add(url);
            }
            var mine = ++generation;
            IsLoading = true;
            Progress = 0;
            Looper.MainLooper.Post(() => PlayLoad(url, mine));
        }

        private void PlayLoad(string url, int mine)
        {
            if (mine != generation || IsDestroyed)
            {
                return;
            }
            var client = WebViewClient;
            client?.OnPageStarted(this, url, null);
            if (mine != generation)
            {
                return;
            }
            var failure = FailureOf(url);
            if (failure != null)
            {
                client?.OnReceivedError(this, new WebResourceRequest(url, true, false), new WebResourceError(failure.Value.code, failure.Value.description));
            }
            else
            {
                client?.OnLoadResource(this, url);
            }
            if (mine != generation)
            {
                return;
            }
            Progress = 100;
            WebChromeClient?.OnProgressChanged(this, 100);
            IsLoading = false;
            Title = failure == null ? url : "Webpage not available";
            client?.OnPageFinished(this, url);
        }

        private static (ClientError code, string description)? FailureOf(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return Android.App.AndroidHost.NetworkAvailable ? ((ClientError, string)?)null : (ClientError.HostLookup, "net::ERR_INTERNET_DISCONNECTED");
            }
            const string assetPrefix = "file:///android_asset/";
            if (url.StartsWith(assetPrefix, StringComparison.Ordinal))
            {
                var path = Android.App.AndroidHost.ResourceTable?.AssetPath(Uri.UnescapeDataString(url.Substring(assetPrefix.Length).Split('?', '#')[0]));
                return path != null && File.Exists(path) ? ((ClientError, string)?)null : (ClientError.FileNotFound, "net::ERR_FILE_NOT_FOUND");
            }
            return null;
        }

        #region What the page does (played by the device; stand-in only)

        /// <summary>The page navigates (a link, a redirect, a form): ShouldOverrideUrlLoading first.</summary>
        public void NavigateFromPage(string url)
        {
            pageEvents.Add("navigate " + url);
            var client = WebViewClient;
            if (client != null && client.ShouldOverrideUrlLoading(this, new WebResourceRequest(url, true, true)))
            {
                return;
            }
            Load(url, null, null);
        }

        /// <summary>The page loads a resource (an image, a script, a frame): OnLoadResource.</summary>
        public void LoadResourceFromPage(string url)
        {
            pageEvents.Add("resource " + url);
            WebViewClient?.OnLoadResource(this, url);
        }

        /// <summary>The page asks for a file: OnShowFileChooser; the answer is recorded in PageEvents.</summary>
        public bool ShowFileChooserFromPage(string[] acceptTypes)
        {
            var callback = new RecordingCallback(this);
            var parameters = new StandInFileChooserParams(acceptTypes ?? new[] { "*/*" });
            var shown = WebChromeClient != null && WebChromeClient.OnShowFileChooser(this, callback, parameters);
            pageEvents.Add(shown ? "file chooser shown" : "file chooser not handled by the app");
            return shown;
        }

        /// <summary>The page asks for the microphone or camera: OnPermissionRequest; the answer is recorded.</summary>
        public void AskPermissionFromPage(string resource)
        {
            var origin = Url != null && Uri.TryCreate(Url, UriKind.Absolute, out var u) ? Android.Net.Uri.Parse(u.GetLeftPart(UriPartial.Authority) + "/") : null;
            var request = new StandInPermissionRequest(this, origin, new[] { resource });
            pageEvents.Add("page asks for " + resource);
            if (WebChromeClient != null)
            {
                WebChromeClient.OnPermissionRequest(request);
            }
            else
            {
                request.Deny();
            }
        }

        internal void RecordPageEvent(string text) => pageEvents.Add(text);

        private sealed class RecordingCallback : Java.Lang.Object, IValueCallback
        {
            private readonly WebView view;

            public RecordingCallback(WebView view)
            {
                this.view = view;
            }

            public void OnReceiveValue(Java.Lang.Object value)
            {
                string shown;
                if (value == null)
                {
                    shown = "nothing (cancelled)";
                }
                else if (value is Java.Lang.ObjectArray array)
                {
                    shown = array.Items.Count == 0 ? "nothing" : string.Join(", ", array.Items.Select(i => (i as Android.Net.Uri)?.LocalPath ?? i?.ToString()));
                }
                else
                {
                    shown = (value as Android.Net.Uri)?.LocalPath ?? value.ToString();
                }
                view.pageEvents.Add("page got file: " + shown);
            }
        }

        #endregion

        public override string Describe()
        {
            string what;
            if (Url == null)
            {
                what = "(nothing loaded)";
            }
            else if (LastData != null)
            {
                var text = Android.Text.Html.FromHtml(LastData).ToString();
                what = "data " + Android.App.ScreenText.Quote(text);
            }
            else
            {
                what = "url=" + Url;
            }
            var last = pageEvents.LastOrDefault(e => e.StartsWith("page got", StringComparison.Ordinal) || e.StartsWith("page permission", StringComparison.Ordinal));
            return last != null ? what + " (" + last + ")" : what;
        }

        public override IEnumerable<View> ScreenChildren => Enumerable.Empty<View>();
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool DatabaseEnabled { get; set; }
        public bool SaveFormData { get; set; } = true;
        public bool SavePassword { get; set; }
        public bool AllowContentAccess { get; set; } = true;
        public bool AllowFileAccess { get; set; } = true;
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
        public bool LoadsImagesAutomatically { get; set; } = true;
        public bool BlockNetworkImage { get; set; }
        public CacheModes CacheMode { get; set; } = CacheModes.Default;
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 9; VelreRen stand-in) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/70.0 Mobile Safari/537.36";
        public int TextZoom { get; set; } = 100;
        public string DefaultTextEncodingName { get; set; } = "UTF-8";
        public MixedContentHandling MixedContentMode { get; set; }
        public bool SupportZoom { get; private set; } = true;
        public bool SupportMultipleWindows { get; private set; }

        public void SetSupportZoom(bool support) => SupportZoom = support;
        public void SetSupportMultipleWindows(bool support) => SupportMultipleWindows = support;
        public void SetAppCacheEnabled(bool flag) { }
        public void SetRenderPriority(RenderPriority priority) { }
        public void SetGeolocationEnabled(bool flag) { }

        public enum RenderPriority
        {
            Normal = 0,
            High = 1,
            Low = 2,
        }
    }

    public enum MixedContentHandling
    {
        AlwaysAllow = 0,
        NeverAllow = 1,
        CompatibilityMode = 2,
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
        bool IsForMainFrame { get; }
        bool HasGesture { get; }
        bool IsRedirect { get; }
        string Method { get; }
        IDictionary<string, string> RequestHeaders { get; }
    }

    internal sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest(string url, bool mainFrame, bool gesture)
        {
            Url = Android.Net.Uri.Parse(url);
            IsForMainFrame = mainFrame;
            HasGesture = gesture;
        }

        public Android.Net.Uri Url { get; }
        public bool IsForMainFrame { get; }
        public bool HasGesture { get; }
        public bool IsRedirect => false;
        public string Method => "GET";
        public IDictionary<string, string> RequestHeaders { get; } = new Dictionary<string, string>();
    }

    public class WebResourceError : Java.Lang.Object
    {
        internal WebResourceError(ClientError errorCode, string description)
        {
            ErrorCode = errorCode;
            Description = description;
        }

        public ClientError ErrorCode { get; }
        public string Description { get; }
        public Java.Lang.ICharSequence DescriptionFormatted => new Java.Lang.String(Description);
    }

    public class WebResourceResponse : Java.Lang.Object
    {
        public WebResourceResponse(string mimeType, string encoding, Stream data)
        {
            MimeType = mimeType;
            Encoding = encoding;
            Data = data;
        }

        public string MimeType { get; }
        public string Encoding { get; }
        public Stream Data { get; }
        public int StatusCode { get; set; } = 200;
        public string ReasonPhrase { get; set; } = "OK";
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient()
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url?.ToString());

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
            if (request.IsForMainFrame)
            {
                OnReceivedError(view, error.ErrorCode, error.Description, request.Url?.ToString());
            }
        }

        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {
        }

        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
        }

        public virtual WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request) => null;

        public virtual void DoUpdateVisitedHistory(WebView view, string url, bool isReload)
        {
        }
    }

    public class PermissionRequest : Java.Lang.Object
    {
        public const string ResourceAudioCapture = "android.webkit.resource.AUDIO_CAPTURE";
        public const string ResourceVideoCapture = "android.webkit.resource.VIDEO_CAPTURE";
        public const string ResourceProtectedMediaId = "android.webkit.resource.PROTECTED_MEDIA_ID";

        protected PermissionRequest()
        {
        }

        public virtual Android.Net.Uri Origin => null;
        public virtual string[] GetResources() => new string[0];
        public virtual void Grant(string[] resources) { }
        public virtual void Deny() { }
    }

    internal sealed class StandInPermissionRequest : PermissionRequest
    {
        private readonly WebView view;
        private readonly Android.Net.Uri origin;
        private readonly string[] resources;

        public StandInPermissionRequest(WebView view, Android.Net.Uri origin, string[] resources)
        {
            this.view = view;
            this.origin = origin;
            this.resources = resources;
        }

        public override Android.Net.Uri Origin => origin;
        public override string[] GetResources() => (string[])resources.Clone();
        public override void Grant(string[] granted) => view.RecordPageEvent("page permission granted: " + string.Join(", ", granted ?? new string[0]));
        public override void Deny() => view.RecordPageEvent("page permission denied");
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public WebChromeClient()
        {
        }

        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        public virtual void OnPermissionRequest(PermissionRequest request) => request.Deny();

        public virtual void OnPermissionRequestCanceled(PermissionRequest request)
        {
        }

        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }

        public virtual void OnReceivedTitle(WebView view, string title)
        {
        }

        public abstract class FileChooserParams : Java.Lang.Object
        {
            public abstract string[] GetAcceptTypes();
            public abstract ChromeFileChooserMode Mode { get; }
            public abstract bool IsCaptureEnabled { get; }
            public abstract Java.Lang.ICharSequence TitleFormatted { get; }
            public abstract string FilenameHint { get; }

            public virtual Intent CreateIntent()
            {
                var intent = new Intent(Intent.ActionGetContent);
                intent.AddCategory(Intent.CategoryOpenable);
                var types = GetAcceptTypes();
                intent.SetType(types.Length == 1 && !string.IsNullOrEmpty(types[0]) ? types[0] : "*/*");
                return intent;
            }

            /// <summary>The Uris of a picker's answer, or null when it was cancelled.</summary>
            public static Android.Net.Uri[] ParseResult(int resultCode, Intent data)
            {
                if (resultCode != (int)Android.App.Result.Ok || data?.Data == null)
                {
                    return null;
                }
                return new[] { data.Data };
            }
        }
    }

    internal sealed class StandInFileChooserParams : WebChromeClient.FileChooserParams
    {
        private readonly string[] acceptTypes;

        public StandInFileChooserParams(string[] acceptTypes)
        {
            this.acceptTypes = acceptTypes;
        }

        public override string[] GetAcceptTypes() => (string[])acceptTypes.Clone();
        public override ChromeFileChooserMode Mode => ChromeFileChooserMode.Open;
        public override bool IsCaptureEnabled => false;
        public override Java.Lang.ICharSequence TitleFormatted => null;
        public override string FilenameHint => null;
    }

    /// <summary>Cookies kept in memory for the run.</summary>
    public class CookieManager : Java.Lang.Object
    {
        private readonly Dictionary<string, List<string>> cookies = new Dictionary<string, List<string>>();

        public static CookieManager Instance { get; } = new CookieManager();

        public bool AcceptCookie { get; private set; } = true;
        public bool HasCookies => cookies.Count > 0;

        public void SetAcceptCookie(bool accept) => AcceptCookie = accept;
        public void SetAcceptThirdPartyCookies(WebView webview, bool accept) { }
        public string GetCookie(string url) => cookies.TryGetValue(HostOf(url), out var list) ? string.Join("; ", list) : null;

        public void SetCookie(string url, string value)
        {
            if (!cookies.TryGetValue(HostOf(url), out var list))
            {
                cookies[HostOf(url)] = list = new List<string>();
            }
            list.Add(value.Split(';')[0]);
        }

        public void RemoveAllCookie() => cookies.Clear();
        public void RemoveAllCookies(IValueCallback callback)
        {
            cookies.Clear();
            if (callback != null)
            {
                Looper.MainLooper.Post(() => callback.OnReceiveValue(true));
            }
        }

        public void RemoveSessionCookie() { }
        public void RemoveSessionCookies(IValueCallback callback)
        {
            if (callback != null)
            {
                Looper.MainLooper.Post(() => callback.OnReceiveValue(true));
            }
        }

        public void Flush() { }

        private static string HostOf(string url) => Uri.TryCreate(url, UriKind.Absolute, out var u) ? u.Host : url;
    }

    public class CookieSyncManager : Java.Lang.Object
    {
        public static CookieSyncManager Instance { get; } = new CookieSyncManager();
        public static CookieSyncManager CreateInstance(Context context) => Instance;
        public void Sync() { }
        public void StartSync() { }
        public void StopSync() { }
    }

    public class WebStorage : Java.Lang.Object
    {
        public static WebStorage Instance { get; } = new WebStorage();
        public void DeleteAllData() { }
    }

    public class WebViewDatabase : Java.Lang.Object
    {
        private static readonly WebViewDatabase instance = new WebViewDatabase();
        public static WebViewDatabase GetInstance(Context context) => instance;
        public void ClearFormData() { }
        public void ClearHttpAuthUsernamePassword() { }
    }
}
