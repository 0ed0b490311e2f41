// Stand-in for Android.Content.Res (Mono.Android): Resources, Configuration and AssetManager,
// answered from the app's generated Resource class and its Resources/ and Assets/ folders through
// ResourceTable (stand-in only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.Util;

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public class Configuration : Java.Lang.Object
    {
        public Configuration()
        {
        }

        public Configuration(Configuration other)
        {
            if (other != null)
            {
                Locale = other.Locale;
                Orientation = other.Orientation;
                FontScale = other.FontScale;
            }
        }

        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public float FontScale { get; set; } = 1f;
        public int LayoutDirection { get; private set; }

        public void SetLocale(Java.Util.Locale locale)
        {
            Locale = locale;
            SetLayoutDirection(locale);
        }

        public void SetLayoutDirection(Java.Util.Locale locale)
        {
            var lang = locale?.Language ?? string.Empty;
            LayoutDirection = lang == "ar" || lang == "he" || lang == "fa" || lang == "ur" ? 1 : 0;
        }
    }

    public class Resources : Java.Lang.Object
    {
        private readonly ResourceTable table;

        public Resources(ResourceTable table)
        {
            this.table = table;
            Assets = new AssetManager(table);
        }

        public Configuration Configuration { get; } = new Configuration();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public AssetManager Assets { get; }

        public static Resources System => Android.App.AndroidHost.AppResources;

        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
        {
            if (config != null)
            {
                Configuration.Locale = config.Locale;
                Configuration.SetLayoutDirection(config.Locale);
                Configuration.Orientation = config.Orientation;
            }
        }

        private string Language => Configuration.Locale?.Language;
        private string Country => Configuration.Locale?.Country;

        public string GetString(int id) => table.GetString(id, Language, Country);

        public string GetString(int id, params Java.Lang.Object[] formatArgs)
        {
            var format = GetString(id);
            return string.Format(AndroidFormat(format), formatArgs.Select(a => (object)a?.ToString()).ToArray());
        }

        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));

        public string[] GetStringArray(int id) => table.GetStringArray(id, Language, Country);

        public Color GetColor(int id) => table.GetColor(id, Language, Country);

        public Color GetColor(int id, Theme theme) => GetColor(id);

        public float GetDimension(int id) => table.GetDimension(id, DisplayMetrics);

        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));

        public bool GetBoolean(int id) => string.Equals(table.GetValue(id, Language, Country), "true", StringComparison.OrdinalIgnoreCase);

        public int GetInteger(int id) => int.Parse(table.GetValue(id, Language, Country));

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => table.GetDrawable(id, Language, Country);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (name.Contains("/"))
            {
                var parts = name.Split('/');
                defType = parts[0].Contains(":") ? parts[0].Split(':')[1] : parts[0];
                name = parts[1];
            }
            return table.IdOf(defType, name);
        }

        public string GetResourceEntryName(int id) => table.EntryOf(id) ?? throw new NotFoundException("Unable to find resource ID #0x" + id.ToString("x"));

        public string GetResourceName(int id) => Android.App.AndroidHost.PackageName + ":" + (table.NameOf(id) ?? throw new NotFoundException("Unable to find resource ID #0x" + id.ToString("x")));

        public string GetResourceTypeName(int id) => table.KindOf(id);

        public Stream OpenRawResource(int id) => File.OpenRead(table.FileOf(id) ?? throw new NotFoundException("raw #0x" + id.ToString("x")));

        /// <summary>Android's %1$s and %s formats turned into .NET ones.</summary>
        internal static string AndroidFormat(string format)
        {
            int next = 0;
            return global::System.Text.RegularExpressions.Regex.Replace(format.Replace("{", "{{").Replace("}", "}}"), @"%(?:(\d+)\$)?[sdf]", m =>
            {
                int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                return "{" + index + "}";
            });
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        public class Theme : Java.Lang.Object
        {
        }
    }

    /// <summary>The app's Assets/ folder.</summary>
    public class AssetManager : Java.Lang.Object
    {
        private readonly ResourceTable table;

        internal AssetManager(ResourceTable table)
        {
            this.table = table;
        }

        public Stream Open(string fileName)
        {
            var path = table.AssetPath(fileName);
            if (path == null || !File.Exists(path))
            {
                throw new FileNotFoundException("Asset not found: " + fileName, fileName);
            }
            return File.OpenRead(path);
        }

        public string[] List(string path)
        {
            var dir = table.AssetPath(path ?? string.Empty);
            if (dir == null || !Directory.Exists(dir))
            {
                return new string[0];
            }
            return Directory.EnumerateFileSystemEntries(dir).Select(global::System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }
    }
}
