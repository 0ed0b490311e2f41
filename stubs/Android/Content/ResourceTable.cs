// Stand-in only (no Android counterpart): maps the app's resource ids to names and back, using the
// app's generated Resource class (nested classes Id, Layout, Drawable, Color, Animation, Menu ...
// with int fields), and finds the values (values/*.xml) and files (layout/, menu/, drawable/ ...)
// of the app's Resources/ folder and its Assets/. The app has no qualified folders (values-ar,
// drawable-xxhdpi ...), so none are read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics;

namespace Android.Content.Res
{
    public sealed class ResourceTable
    {
        private readonly Dictionary<int, (string kind, string name)> byId = new Dictionary<int, (string, string)>();
        private readonly Dictionary<(string kind, string name), int> byName = new Dictionary<(string, string), int>();
        private readonly Dictionary<(string kind, string name), string> values = new Dictionary<(string, string), string>();
        private readonly string resourcesFolder;
        private readonly string assetsFolder;
        private int nextSyntheticId = 0x7f7f0001;

        public ResourceTable(Type resourceClass, string resourcesFolder, string assetsFolder)
        {
            this.resourcesFolder = resourcesFolder;
            this.assetsFolder = assetsFolder;
            foreach (var nested in resourceClass?.GetNestedTypes() ?? Type.EmptyTypes)
            {
                var kind = nested.Name == "Animation" ? "anim" : nested.Name.ToLowerInvariant();
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    Add(kind, field.Name, (int)field.GetValue(null));
                }
            }
            var folder = resourcesFolder == null ? null : System.IO.Path.Combine(resourcesFolder, "values");
            foreach (var file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : new string[0])
            {
                foreach (var e in XDocument.Load(file).Root.Elements().Where(e => e.Attribute("name") != null))
                {
                    values[(e.Name.LocalName, (string)e.Attribute("name"))] = e.Value.Trim();
                }
            }
        }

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

        /// <summary>The id of a resource, or 0.</summary>
        public int IdOf(string kind, string name) => byName.TryGetValue((kind, name), out var id) ? id : 0;

        /// <summary>The id named by "@+id/x", "@drawable/x", "@layout/x" ...; 0 when unknown.</summary>
        public int IdOfReference(string reference)
        {
            var body = reference.TrimStart('@', '+');
            var slash = body.IndexOf('/');
            return slash < 0 ? 0 : IdOf(body.Substring(0, slash), body.Substring(slash + 1));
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

        private (string kind, string name) Require(int id) => byId.TryGetValue(id, out var n) ? n
            : throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + " is not in the app's Resource class");

        /// <summary>The text of a value in values/*.xml ("@string/x" is ("string", "x")).</summary>
        public string Value(string kind, string name) => values.TryGetValue((kind, name), out var v) ? v
            : throw new Resources.NotFoundException(kind + "/" + name + " is not defined in " + resourcesFolder + "/values/");

        public Color GetColor(int id) => Color.ParseColor(Value("color", Require(id).name));

        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            var (kind, name) = Require(id);
            return kind == "color" ? new Android.Graphics.Drawables.ColorDrawable(GetColor(id)) : Android.Graphics.Drawables.Drawable.FromResource(id, name);
        }

        /// <summary>The file of a file resource (layout, menu, drawable ...), or null.</summary>
        public string FileOf(int id)
        {
            var (kind, name) = Require(id);
            var folder = System.IO.Path.Combine(resourcesFolder ?? string.Empty, kind);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, name + ".*").FirstOrDefault() : null;
        }

        /// <summary>The full path of an asset ("image_loader.html", "Content/a.html"), or null.</summary>
        public string AssetPath(string relative) => assetsFolder == null ? null : System.IO.Path.Combine(assetsFolder, relative.TrimStart('/'));
    }
}
