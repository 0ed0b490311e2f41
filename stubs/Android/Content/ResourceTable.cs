// Stand-in only (no Android counterpart): maps the app's resource ids to names and back, using the
// app's generated Resource class (nested classes Id, Layout, Drawable, String, Color, Animation,
// Menu, Style, Mipmap, Array, Dimension, ... with int fields), and reads the values and files of
// the app's Resources/ folder (values*/ *.xml; layout/, menu/, anim/, drawable*/ ...) and Assets/.
// A folder with qualifiers (values-ar, drawable-xxhdpi, values-v21) is used when its qualifiers
// match the device (language, region, API 28, xxhdpi, portrait); the best match wins.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics;
using Android.Util;

namespace Android.Content.Res
{
    public sealed class ResourceTable
    {
        private static readonly Dictionary<string, string> KindOfClass = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["Animation"] = "anim",
            ["Animator"] = "animator",
            ["Attribute"] = "attr",
            ["Boolean"] = "bool",
            ["Dimension"] = "dimen",
            ["Integer"] = "integer",
        };

        private readonly Dictionary<int, (string kind, string name)> byId = new Dictionary<int, (string, string)>();
        private readonly Dictionary<(string kind, string name), int> byName = new Dictionary<(string, string), int>();
        private readonly Dictionary<(string qualifier, string kind, string name), object> values = new Dictionary<(string, string, string), object>();
        private int nextSyntheticId = 0x7f7f0001;

        public ResourceTable(Type resourceClass, string resourcesFolder, string assetsFolder)
        {
            ResourceClass = resourceClass;
            ResourcesFolder = resourcesFolder;
            AssetsFolder = assetsFolder;
            if (resourceClass != null)
            {
                foreach (var nested in resourceClass.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (nested.Name == "Styleable")
                    {
                        continue;
                    }
                    var kind = KindOfClass.TryGetValue(nested.Name, out var k) ? k : nested.Name.ToLowerInvariant();
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (field.FieldType == typeof(int))
                        {
                            Add(kind, field.Name, (int)field.GetValue(null));
                        }
                    }
                }
            }
            if (resourcesFolder != null && Directory.Exists(resourcesFolder))
            {
                foreach (var dir in Directory.GetDirectories(resourcesFolder))
                {
                    var folder = System.IO.Path.GetFileName(dir);
                    if (folder == "values" || folder.StartsWith("values-", StringComparison.Ordinal))
                    {
                        var qualifier = folder == "values" ? string.Empty : folder.Substring("values-".Length);
                        foreach (var file in Directory.GetFiles(dir, "*.xml"))
                        {
                            LoadValues(qualifier, file);
                        }
                    }
                }
            }
        }

        public Type ResourceClass { get; }
        public string ResourcesFolder { get; }
        public string AssetsFolder { get; }

        private void Add(string kind, string name, int id)
        {
            if (!byId.ContainsKey(id))
            {
                byId[id] = (kind, name);
            }
            byName[(kind, name)] = id;
        }

        /// <summary>"kind/name" of an id, or null.</summary>
        public string NameOf(int id) => byId.TryGetValue(id, out var n) ? n.kind + "/" + n.name : null;

        /// <summary>The entry name of an id ("content_frame"), or null.</summary>
        public string EntryOf(int id) => byId.TryGetValue(id, out var n) ? n.name : null;

        /// <summary>The kind of an id ("id", "layout", "drawable" ...), or null.</summary>
        public string KindOf(int id) => byId.TryGetValue(id, out var n) ? n.kind : null;

        /// <summary>The id of a resource, or 0.</summary>
        public int IdOf(string kind, string name) => name != null && byName.TryGetValue((kind, name), out var id) ? id : 0;

        /// <summary>The id named by "@+id/x", "@id/x", "@drawable/x" ...; 0 when unknown or a framework one.</summary>
        public int IdOfReference(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@' || reference.StartsWith("@android:", StringComparison.Ordinal))
            {
                return 0;
            }
            var body = reference.TrimStart('@', '+');
            var slash = body.IndexOf('/');
            if (slash < 0)
            {
                return 0;
            }
            return IdOf(body.Substring(0, slash), body.Substring(slash + 1));
        }

        /// <summary>The id for "@+id/name": the Resource class's, or a new one kept for the name.</summary>
        public int EnsureId(string name)
        {
            var id = IdOf("id", name);
            if (id == 0)
            {
                id = nextSyntheticId++;
                Add("id", name, id);
            }
            return id;
        }

        private void LoadValues(string qualifier, string file)
        {
            XDocument doc;
            try
            {
                doc = XDocument.Load(file);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Cannot read " + file + ": " + e.Message, e);
            }
            foreach (var e in doc.Root?.Elements() ?? Enumerable.Empty<XElement>())
            {
                var name = (string)e.Attribute("name");
                if (name == null)
                {
                    continue;
                }
                var kind = e.Name.LocalName;
                switch (kind)
                {
                    case "string-array":
                    case "integer-array":
                    case "array":
                        values[(qualifier, "array", name)] = e.Elements("item").Select(i => Unescape(i.Value)).ToArray();
                        break;
                    case "item":
                        kind = (string)e.Attribute("type") ?? "item";
                        values[(qualifier, kind, name)] = e.Value.Trim();
                        break;
                    case "string":
                        values[(qualifier, kind, name)] = Unescape(string.Concat(e.Nodes().Select(n => n.ToString())));
                        break;
                    case "style":
                    case "declare-styleable":
                    case "plurals":
                        values[(qualifier, kind, name)] = name;
                        break;
                    default:
                        values[(qualifier, kind, name)] = e.Value.Trim();
                        break;
                }
            }
        }

        private static string Unescape(string s)
        {
            s = s ?? string.Empty;
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
            {
                s = s.Substring(1, s.Length - 2);
            }
            s = System.Net.WebUtility.HtmlDecode(s);
            return s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@").Replace("\\?", "?");
        }

        /// <summary>How well a folder's qualifiers fit the device: -1 when they do not apply.</summary>
        private static int Score(string qualifier, string language, string country)
        {
            if (string.IsNullOrEmpty(qualifier))
            {
                return 0;
            }
            int score = 0;
            foreach (var part in qualifier.Split('-'))
            {
                if (language != null && part == language)
                {
                    score += 100;
                }
                else if (country != null && part == "r" + country)
                {
                    score += 50;
                }
                else if (part.Length > 1 && part[0] == 'v' && int.TryParse(part.Substring(1), out var api))
                {
                    if (api > (int)Android.OS.Build.VERSION.SdkInt)
                    {
                        return -1;
                    }
                    score += 1;
                }
                else if (part == "xxhdpi" || part == "port" || part == "nodpi" || part == "anydpi")
                {
                    score += 2;
                }
                else if (part == "ldpi" || part == "mdpi" || part == "hdpi" || part == "xhdpi" || part == "xxxhdpi")
                {
                    score += 1;
                }
                else if (part == "ldrtl" && (language == "ar" || language == "he"))
                {
                    score += 3;
                }
                else
                {
                    return -1;
                }
            }
            return score;
        }

        private object FindValue(string kind, string name, string language, string country)
        {
            object best = null;
            int bestScore = -1;
            foreach (var kv in values)
            {
                if (kv.Key.kind != kind || kv.Key.name != name)
                {
                    continue;
                }
                var score = Score(kv.Key.qualifier, language, country);
                if (score > bestScore)
                {
                    bestScore = score;
                    best = kv.Value;
                }
            }
            return best;
        }

        private (string kind, string name) Require(int id)
        {
            if (!byId.TryGetValue(id, out var n))
            {
                throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + " is not in " + (ResourceClass?.FullName ?? "the app's Resource class"));
            }
            return n;
        }

        /// <summary>The raw text of a value resource (resolving references to other values).</summary>
        public string GetValue(int id, string language = null, string country = null)
        {
            var (kind, name) = Require(id);
            var v = FindValue(kind, name, language, country) as string;
            if (v == null)
            {
                throw new Resources.NotFoundException($"{kind}/{name} is not defined in {ResourcesFolder}/values*/");
            }
            return ResolveReference(v, language, country);
        }

        public string GetString(int id, string language = null, string country = null)
        {
            var (kind, name) = Require(id);
            if (kind != "string")
            {
                throw new Resources.NotFoundException($"#0x{id:x} is {kind}/{name}, not a string");
            }
            return GetValue(id, language, country);
        }

        public string[] GetStringArray(int id, string language = null, string country = null)
        {
            var (kind, name) = Require(id);
            var v = FindValue("array", name, language, country) as string[];
            if (v == null)
            {
                throw new Resources.NotFoundException($"array/{name} is not defined in {ResourcesFolder}/values*/");
            }
            return v.Select(s => ResolveReference(s, language, country)).ToArray();
        }

        /// <summary>Resolves "@string/x", "@color/x", "@dimen/x" ... to their text; other text stays.</summary>
        public string ResolveReference(string value, string language = null, string country = null)
        {
            for (int depth = 0; depth < 10 && value != null && value.StartsWith("@", StringComparison.Ordinal) && !value.StartsWith("@+", StringComparison.Ordinal); depth++)
            {
                if (value.StartsWith("@android:", StringComparison.Ordinal))
                {
                    return FrameworkValue(value);
                }
                var body = value.Substring(1);
                var slash = body.IndexOf('/');
                if (slash < 0)
                {
                    return value;
                }
                var kind = body.Substring(0, slash);
                var name = body.Substring(slash + 1);
                if (kind != "string" && kind != "color" && kind != "dimen" && kind != "bool" && kind != "integer")
                {
                    return value;
                }
                var next = FindValue(kind, name, language, country) as string;
                if (next == null)
                {
                    if (kind == "color")
                    {
                        next = ColorFileValue(name, language, country);
                    }
                    if (next == null)
                    {
                        throw new Resources.NotFoundException($"{kind}/{name} is not defined in {ResourcesFolder}/values*/");
                    }
                }
                value = next;
            }
            return value;
        }

        private static string FrameworkValue(string value)
        {
            switch (value)
            {
                case "@android:color/white": return "#FFFFFF";
                case "@android:color/black": return "#000000";
                case "@android:color/transparent": return "#00000000";
                default: return value.Substring(value.IndexOf('/') + 1);
            }
        }

        /// <summary>A colour state list file (color/NAME.xml): its item without a state.</summary>
        private string ColorFileValue(string name, string language, string country)
        {
            var file = FindFile("color", name, language, country);
            if (file == null)
            {
                return null;
            }
            var items = XDocument.Load(file).Root?.Elements("item").ToList() ?? new List<XElement>();
            var plain = items.LastOrDefault(i => !i.Attributes().Any(a => a.Name.LocalName.StartsWith("state_", StringComparison.Ordinal))) ?? items.LastOrDefault();
            return plain?.Attributes().FirstOrDefault(a => a.Name.LocalName == "color")?.Value;
        }

        public Color GetColor(int id, string language = null, string country = null)
        {
            var (kind, name) = Require(id);
            if (kind != "color")
            {
                throw new Resources.NotFoundException($"#0x{id:x} is {kind}/{name}, not a color");
            }
            return ParseColorValue("@color/" + name, language, country);
        }

        /// <summary>"#RRGGBB", "#AARRGGBB" or "@color/x" as a colour.</summary>
        public Color ParseColorValue(string value, string language = null, string country = null)
        {
            var text = ResolveReference(value, language, country);
            return Color.ParseColor(text.Trim());
        }

        public float GetDimension(int id, DisplayMetrics metrics)
        {
            return ParseDimension(GetValue(id), metrics);
        }

        /// <summary>"16dp", "14sp", "2px" in pixels; "match_parent" -1, "wrap_content" -2.</summary>
        public static float ParseDimension(string text, DisplayMetrics metrics)
        {
            text = (text ?? string.Empty).Trim();
            if (text == "match_parent" || text == "fill_parent")
            {
                return -1;
            }
            if (text == "wrap_content")
            {
                return -2;
            }
            var units = new[] { ("dip", ComplexUnitType.Dip), ("dp", ComplexUnitType.Dip), ("sp", ComplexUnitType.Sp), ("px", ComplexUnitType.Px), ("pt", ComplexUnitType.Pt), ("mm", ComplexUnitType.Mm), ("in", ComplexUnitType.In) };
            foreach (var (suffix, unit) in units)
            {
                if (text.EndsWith(suffix, StringComparison.Ordinal) && float.TryParse(text.Substring(0, text.Length - suffix.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out var v))
                {
                    return TypedValue.ApplyDimension(unit, v, metrics ?? new DisplayMetrics());
                }
            }
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var plain) ? plain : 0;
        }

        public Android.Graphics.Drawables.Drawable GetDrawable(int id, string language = null, string country = null)
        {
            var (kind, name) = Require(id);
            if (kind == "color")
            {
                return new Android.Graphics.Drawables.ColorDrawable(GetColor(id, language, country));
            }
            return Android.Graphics.Drawables.Drawable.FromResource(id, name);
        }

        /// <summary>The file of a file resource (layout, menu, anim, drawable, xml, raw ...), or null.</summary>
        public string FileOf(int id, string language = null, string country = null)
        {
            var (kind, name) = Require(id);
            return FindFile(kind, name, language, country);
        }

        /// <summary>The file KIND/NAME.* in the best matching folder, or null.</summary>
        public string FindFile(string kind, string name, string language = null, string country = null)
        {
            if (ResourcesFolder == null || !Directory.Exists(ResourcesFolder))
            {
                return null;
            }
            string best = null;
            int bestScore = -1;
            foreach (var dir in Directory.GetDirectories(ResourcesFolder))
            {
                var folder = System.IO.Path.GetFileName(dir);
                string qualifier;
                if (folder == kind)
                {
                    qualifier = string.Empty;
                }
                else if (folder.StartsWith(kind + "-", StringComparison.Ordinal))
                {
                    qualifier = folder.Substring(kind.Length + 1);
                }
                else
                {
                    continue;
                }
                var score = Score(qualifier, language, country);
                if (score <= bestScore)
                {
                    continue;
                }
                var file = Directory.GetFiles(dir, name + ".*").FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f) == name || System.IO.Path.GetFileName(f).StartsWith(name + ".", StringComparison.Ordinal));
                if (file != null)
                {
                    best = file;
                    bestScore = score;
                }
            }
            return best;
        }

        /// <summary>The full path of an asset ("image_loader.html", "Content/a.html").</summary>
        public string AssetPath(string relative)
        {
            if (AssetsFolder == null)
            {
                return null;
            }
            var path = System.IO.Path.Combine(AssetsFolder, (relative ?? string.Empty).TrimStart('/'));
            return path;
        }
    }
}
