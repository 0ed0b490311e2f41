// Stand-in for Java.Util.Locale and Java.IO.File (Mono.Android): a locale by language tag, and a
// file path on the host's disk (inside the device's data folder for the app's own folders).
using System;
using System.IO;
using System.Linq;

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        private static Locale defaultLocale = new Locale("en", "US");

        public Locale(string language) : this(language, string.Empty)
        {
        }

        public Locale(string language, string country)
        {
            language = language ?? string.Empty;
            // "en-US" given as one string is split as the phone does with a language tag.
            var parts = language.Split('-', '_');
            if (parts.Length > 1 && string.IsNullOrEmpty(country))
            {
                language = parts[0];
                country = parts[1];
            }
            Language = language.ToLowerInvariant();
            Country = (country ?? string.Empty).ToUpperInvariant();
        }

        public static Locale Default
        {
            get => defaultLocale;
            set => defaultLocale = value ?? new Locale("en", "US");
        }

        public static Locale English => new Locale("en");
        public static Locale Us => new Locale("en", "US");

        public string Language { get; }
        public string Country { get; }
        public string DisplayLanguage => Language;

        public string ToLanguageTag() => string.IsNullOrEmpty(Country) ? Language : Language + "-" + Country;

        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;

        public override bool Equals(object obj) => obj is Locale l && l.Language == Language && l.Country == Country;

        public override int GetHashCode() => ToString().GetHashCode();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path ?? string.Empty;
        }

        public File(string parent, string child) : this(System.IO.Path.Combine(parent ?? string.Empty, child ?? string.Empty))
        {
        }

        public File(File parent, string child) : this(parent?.Path, child)
        {
        }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string CanonicalPath => AbsolutePath;
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/'));
        public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath);
        public File ParentFile => Parent == null ? null : new File(Parent);
        public bool IsDirectory => Directory.Exists(Path);
        public bool IsFile => System.IO.File.Exists(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public bool Mkdirs()
        {
            if (Directory.Exists(Path))
            {
                return false;
            }
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool Mkdir() => Mkdirs();

        public long Length() => System.IO.File.Exists(Path) ? new FileInfo(Path).Length : 0;

        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
            {
                System.IO.File.Delete(Path);
                return true;
            }
            if (Directory.Exists(Path) && !Directory.EnumerateFileSystemEntries(Path).Any())
            {
                Directory.Delete(Path);
                return true;
            }
            return false;
        }

        public File[] ListFiles() => Directory.Exists(Path)
            ? Directory.EnumerateFileSystemEntries(Path).OrderBy(p => p, StringComparer.Ordinal).Select(p => new File(p)).ToArray()
            : null;

        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            var dir = directory?.Path ?? System.IO.Path.GetTempPath();
            Directory.CreateDirectory(dir);
            var path = System.IO.Path.Combine(dir, prefix + Guid.NewGuid().ToString("N").Substring(0, 8) + (suffix ?? ".tmp"));
            System.IO.File.WriteAllBytes(path, Array.Empty<byte>());
            return new File(path);
        }

        public override string ToString() => Path;
    }
}
