// Stand-in for Java.Util.Locale and Java.IO.File (Mono.Android): a locale by language and
// country, and a file path on the host's disk.
namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        public Locale(string language) : this(language, string.Empty)
        {
        }

        public Locale(string language, string country)
        {
            // "en-US" given as one string is split as the phone does with a language tag.
            var parts = (language ?? string.Empty).Split('-', '_');
            Language = parts[0].ToLowerInvariant();
            Country = (string.IsNullOrEmpty(country) && parts.Length > 1 ? parts[1] : country ?? string.Empty).ToUpperInvariant();
        }

        public static Locale Default { get; set; } = new Locale("en", "US");

        public string Language { get; }
        public string Country { get; }

        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public override string ToString() => Path;
    }
}
