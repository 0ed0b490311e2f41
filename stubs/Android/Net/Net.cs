// Stand-in for Android.Net (Mono.Android): Uri (file and web addresses; a file Uri knows the file
// it stands for), and ConnectivityManager / NetworkInfo reporting the device's network switch
// (AndroidHost.NetworkAvailable).
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;
        private readonly System.Uri parsed;

        private Uri(string text)
        {
            this.text = text;
            System.Uri.TryCreate(text, System.UriKind.Absolute, out parsed);
        }

        /// <summary>The file this Uri stands for on the host, if any (stand-in only).</summary>
        public string LocalPath => parsed != null && parsed.IsFile ? parsed.LocalPath : null;

        public static Uri Parse(string uriString) => uriString == null ? null : new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);

        public string Scheme => parsed?.Scheme;
        public string Host => parsed?.Host;
        public string Query => parsed != null && parsed.Query.Length > 0 ? System.Uri.UnescapeDataString(parsed.Query.Substring(1)) : null;

        public override string ToString() => text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
    }

    /// <summary>Answers from the device's network switch: no active network while it is off.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Android.App.AndroidHost.NetworkAvailable ? new NetworkInfo() : null;
    }
}
