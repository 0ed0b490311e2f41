// Stand-in for Android.Net (Mono.Android): Uri (file, content and web addresses; a content Uri
// made by the stand-in remembers the file it stands for), and ConnectivityManager / NetworkInfo
// reporting the device's network switch (AndroidHost.NetworkAvailable).
using System;
using System.IO;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;
        private readonly System.Uri parsed;

        private Uri(string text, string localPath)
        {
            this.text = text ?? string.Empty;
            System.Uri.TryCreate(this.text, UriKind.Absolute, out parsed);
            LocalPath = localPath;
            if (LocalPath == null && parsed != null && parsed.IsFile)
            {
                LocalPath = parsed.LocalPath;
            }
        }

        /// <summary>The file this Uri stands for on the host, if any (stand-in only).</summary>
        public string LocalPath { get; }

        public static Uri Parse(string uriString) => uriString == null ? null : new Uri(uriString, null);

        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri, file.AbsolutePath);

        /// <summary>A content:// Uri for a file on the host (stand-in only; FileProvider uses it).</summary>
        public static Uri ForContent(string authority, string path)
        {
            return new Uri("content://" + authority + "/" + System.Uri.EscapeDataString(System.IO.Path.GetFileName(path)), System.IO.Path.GetFullPath(path));
        }

        public static Uri Empty { get; } = new Uri(string.Empty, null);

        public string Scheme => parsed?.Scheme;
        public string Host => parsed?.Host;
        public int Port => parsed?.Port ?? -1;
        public string Path => parsed != null ? System.Uri.UnescapeDataString(parsed.AbsolutePath) : text;
        public string EncodedPath => parsed?.AbsolutePath;
        public string Query => parsed != null && parsed.Query.Length > 0 ? System.Uri.UnescapeDataString(parsed.Query.Substring(1)) : null;
        public string Fragment => parsed != null && parsed.Fragment.Length > 0 ? parsed.Fragment.Substring(1) : null;
        public string LastPathSegment => parsed != null ? System.Uri.UnescapeDataString(parsed.Segments[parsed.Segments.Length - 1].TrimEnd('/')) : null;
        public string Authority => parsed?.Authority;

        public string GetQueryParameter(string key)
        {
            if (parsed == null || parsed.Query.Length <= 1)
            {
                return null;
            }
            foreach (var pair in parsed.Query.Substring(1).Split('&'))
            {
                var kv = pair.Split(new[] { '=' }, 2);
                if (System.Uri.UnescapeDataString(kv[0]) == key)
                {
                    return kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : string.Empty;
                }
            }
            return null;
        }

        public override string ToString() => text;

        public override bool Equals(object obj) => obj is Uri u && u.text == text;

        public override int GetHashCode() => text.GetHashCode();
    }

    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
        Ethernet = 9,
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo()
        {
        }

        public bool IsConnected => true;
        public bool IsConnectedOrConnecting => true;
        public bool IsAvailable => true;
        public ConnectivityType Type => ConnectivityType.Wifi;
        public string TypeName => "WIFI";
    }

    public class Network : Java.Lang.Object
    {
    }

    public enum NetCapability
    {
        Internet = 12,
        Validated = 16,
    }

    public enum TransportType
    {
        Cellular = 0,
        Wifi = 1,
        Ethernet = 3,
    }

    public class NetworkCapabilities : Java.Lang.Object
    {
        public bool HasCapability(NetCapability capability) => true;
        public bool HasTransport(TransportType transport) => transport == TransportType.Wifi;
    }

    /// <summary>Answers from the device's network switch: no active network while it is off.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        public NetworkInfo ActiveNetworkInfo => Android.App.AndroidHost.NetworkAvailable ? new NetworkInfo() : null;

        public Network ActiveNetwork => Android.App.AndroidHost.NetworkAvailable ? new Network() : null;

        public NetworkCapabilities GetNetworkCapabilities(Network network) => network == null ? null : new NetworkCapabilities();

        public NetworkInfo GetNetworkInfo(ConnectivityType type) => ActiveNetworkInfo;

        public NetworkInfo[] GetAllNetworkInfo() => ActiveNetworkInfo == null ? new NetworkInfo[0] : new[] { ActiveNetworkInfo };
    }
}
