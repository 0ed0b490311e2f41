// Stand-in for Android.Views.LayoutInflater (Mono.Android): reads the app's
// Resources/layout/NAME.xml and creates its views.
//
// Tags: a name without a dot is looked up in LayoutInflater.ViewNamespaces (Android.Widget,
// Android.Views, Android.Webkit, and whatever the MvvmCross half adds), then as a unique simple
// name among the View types of all loaded assemblies; a dotted name is matched case-insensitively
// against the full .NET names of all loaded assemblies' View types
// (android.support.design.widget.BottomNavigationView, VelreRen.Droid.Utils.CustomViewPager,
// MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView); LayoutInflater.ViewTypes holds
// aliases for names that do not match. <view class="...">, <include layout="@layout/x"/> (with id,
// visibility and layout_* overrides) and <merge> work; <fragment> does not.
// A view is created through its (Context, IAttributeSet) constructor, else (Context), else
// (Context, IAttributeSet, int); then View.ApplyLayoutAttributes applies id, visibility, enabled,
// clickable, background, text, hint, src, menu ... (see each view type).
//
// THE HOOK for the binder: every created view is handed, with its attributes by local name
// without prefix ("id", "text", "MvxBind", "MvxItemTemplate"), after its children were created
// and before it is added to its parent:
//   public static event Action<View, IReadOnlyDictionary<string, string>> LayoutInflater.ViewInflated
//     raised for every view of every inflation;
//   View Inflate(int layoutId, ViewGroup root, bool attachToRoot,
//                Action<View, IReadOnlyDictionary<string, string>> onViewCreated)
//     calls onViewCreated for every view of this one inflation (after ViewInflated).
// The attributes are also on the view: View.Attributes (IAttributeSet, .Values).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly Dictionary<string, Type> resolved = new Dictionary<string, Type>();
        private static List<Type> viewTypes;
        private static int assemblyCount;

        /// <summary>Raised for every view created by any inflation (see the file's head).</summary>
        public static event Action<View, IReadOnlyDictionary<string, string>> ViewInflated;

        /// <summary>Namespaces searched for tag names without a dot, in order.</summary>
        public static List<string> ViewNamespaces { get; } = new List<string> { "Android.Widget", "Android.Views", "Android.Webkit" };

        /// <summary>Tag names (case-insensitive) whose type the name does not find by itself.</summary>
        public static Dictionary<string, Type> ViewTypes { get; } = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null, null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Inflate(resource, root, attachToRoot, null);

        /// <summary>Inflates a layout, calling onViewCreated for each view created (see the file's head).</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot, Action<View, IReadOnlyDictionary<string, string>> onViewCreated)
        {
            var table = Android.App.AndroidHost.ResourceTable ?? throw new InvalidOperationException("The Android host has no resources: call AndroidHost.Launch first");
            var locale = Android.App.AndroidHost.AppResources.Configuration.Locale;
            var file = table.FileOf(resource, locale?.Language, locale?.Country);
            if (file == null)
            {
                throw new Resources.NotFoundException("Layout " + (table.NameOf(resource) ?? "#0x" + resource.ToString("x")) + " has no file in " + table.ResourcesFolder + "/layout/");
            }
            return new Inflation(this, onViewCreated).InflateFile(file, root, attachToRoot);
        }

        /// <summary>The view type for a tag name (see the file's head), or null.</summary>
        public static Type ResolveViewType(string tag)
        {
            lock (resolved)
            {
                if (resolved.TryGetValue(tag, out var cached))
                {
                    return cached;
                }
                var type = Find(tag);
                if (type == null && RefreshTypes())
                {
                    type = Find(tag);
                }
                if (type != null)
                {
                    resolved[tag] = type;
                }
                return type;
            }
        }

        private static Type Find(string tag)
        {
            if (ViewTypes.TryGetValue(tag, out var alias))
            {
                return alias;
            }
            if (viewTypes == null)
            {
                RefreshTypes();
            }
            var types = viewTypes;
            if (!tag.Contains('.'))
            {
                foreach (var ns in ViewNamespaces)
                {
                    var t = types.FirstOrDefault(x => x.FullName == ns + "." + tag);
                    if (t != null)
                    {
                        return t;
                    }
                }
                var bySimple = types.Where(x => x.Name == tag).ToList();
                return bySimple.Count == 1 ? bySimple[0] : null;
            }
            var matches = types.Where(x => string.Equals(x.FullName, tag, StringComparison.OrdinalIgnoreCase)).ToList();
            return matches.Count > 0 ? matches[0] : null;
        }

        private static bool RefreshTypes()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (viewTypes != null && assemblies.Length == assemblyCount)
            {
                return false;
            }
            assemblyCount = assemblies.Length;
            var list = new List<Type>();
            foreach (var assembly in assemblies)
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                list.AddRange(types.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters));
            }
            viewTypes = list;
            return true;
        }

        private sealed class Inflation
        {
            private readonly LayoutInflater inflater;
            private readonly Action<View, IReadOnlyDictionary<string, string>> onViewCreated;

            public Inflation(LayoutInflater inflater, Action<View, IReadOnlyDictionary<string, string>> onViewCreated)
            {
                this.inflater = inflater;
                this.onViewCreated = onViewCreated;
            }

            public View InflateFile(string file, ViewGroup root, bool attachToRoot)
            {
                XDocument doc;
                try
                {
                    doc = XDocument.Load(file, LoadOptions.SetLineInfo);
                }
                catch (XmlException e)
                {
                    throw new InflateException("Cannot read " + file + ": " + e.Message);
                }
                var layout = new LayoutContext(file);
                var element = doc.Root;
                if (element.Name.LocalName == "merge")
                {
                    if (root == null || !attachToRoot)
                    {
                        throw new InflateException(file + ": <merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                    }
                    InflateChildren(element, root, layout);
                    return root;
                }
                var view = CreateView(element, layout);
                InflateChildren(element, view, layout);
                Created(view);
                if (root != null && attachToRoot)
                {
                    root.AddView(view);
                    return root;
                }
                return view;
            }

            private void Created(View view)
            {
                var values = view.Attributes?.Values ?? new Dictionary<string, string>();
                ViewInflated?.Invoke(view, values);
                onViewCreated?.Invoke(view, values);
            }

            private void InflateChildren(XElement element, View parentView, LayoutContext layout)
            {
                foreach (var child in element.Elements())
                {
                    var tag = child.Name.LocalName;
                    if (tag == "requestFocus")
                    {
                        parentView.RequestFocus();
                        continue;
                    }
                    if (!(parentView is ViewGroup parent))
                    {
                        throw new InflateException(layout.Where(child) + ": <" + element.Name.LocalName + "> is not a ViewGroup and cannot hold <" + tag + ">");
                    }
                    if (tag == "include")
                    {
                        Include(child, parent, layout);
                        continue;
                    }
                    if (tag == "fragment")
                    {
                        throw new InflateException(layout.Where(child) + ": <fragment> in a layout is not supported by the stand-in; add the fragment with a transaction");
                    }
                    var view = CreateView(child, layout);
                    InflateChildren(child, view, layout);
                    Created(view);
                    parent.AddView(view);
                }
            }

            private void Include(XElement include, ViewGroup parent, LayoutContext layout)
            {
                var a = LayoutContext.AttributesOf(include);
                if (!a.TryGetValue("layout", out var reference))
                {
                    throw new InflateException(layout.Where(include) + ": <include> needs a layout attribute");
                }
                var table = Android.App.AndroidHost.ResourceTable;
                var id = table.IdOfReference(reference);
                var locale = Android.App.AndroidHost.AppResources.Configuration.Locale;
                var file = id != 0 ? table.FileOf(id, locale?.Language, locale?.Country) : table.FindFile("layout", reference.Substring(reference.IndexOf('/') + 1), locale?.Language, locale?.Country);
                if (file == null)
                {
                    throw new InflateException(layout.Where(include) + ": no layout file for " + reference);
                }
                var doc = XDocument.Load(file, LoadOptions.SetLineInfo);
                var included = new LayoutContext(file);
                if (doc.Root.Name.LocalName == "merge")
                {
                    InflateChildren(doc.Root, parent, included);
                    return;
                }
                var view = CreateView(doc.Root, included);
                InflateChildren(doc.Root, view, included);
                if (a.TryGetValue("id", out var idText))
                {
                    view.Id = layout.IdOf(idText);
                }
                if (a.TryGetValue("visibility", out var vis))
                {
                    view.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                }
                if (a.TryGetValue("layout_width", out var w) && a.TryGetValue("layout_height", out var h))
                {
                    view.LayoutParameters = new ViewGroup.LayoutParams((int)layout.Dimension(w), (int)layout.Dimension(h));
                }
                Created(view);
                parent.AddView(view);
            }

            private View CreateView(XElement element, LayoutContext layout)
            {
                var tag = element.Name.LocalName;
                var values = LayoutContext.AttributesOf(element);
                if (tag == "view")
                {
                    if (!values.TryGetValue("class", out tag))
                    {
                        throw new InflateException(layout.Where(element) + ": <view> needs a class attribute");
                    }
                }
                var type = ResolveViewType(tag);
                if (type == null)
                {
                    throw new InflateException(layout.Where(element) + ": Error inflating class " + tag + ": no such view type in the loaded assemblies");
                }
                var attrs = new AttributeSet(values);
                View view;
                try
                {
                    view = Construct(type, inflater.Context, attrs);
                }
                catch (TargetInvocationException e)
                {
                    throw new InflateException(layout.Where(element) + ": Error inflating class " + tag + ": " + e.InnerException?.GetType().Name + ": " + e.InnerException?.Message, e.InnerException);
                }
                try
                {
                    view.ApplyLayoutAttributes(attrs, layout);
                }
                catch (Exception e) when (!(e is InflateException))
                {
                    throw new InflateException(layout.Where(element) + ": <" + tag + ">: " + e.Message, e);
                }
                return view;
            }

            private static View Construct(Type type, Context context, IAttributeSet attrs)
            {
                var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (withAttrs != null)
                {
                    return (View)withAttrs.Invoke(new object[] { context, attrs });
                }
                var plain = type.GetConstructor(new[] { typeof(Context) });
                if (plain != null)
                {
                    return (View)plain.Invoke(new object[] { context });
                }
                var withStyle = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet), typeof(int) });
                if (withStyle != null)
                {
                    return (View)withStyle.Invoke(new object[] { context, attrs, 0 });
                }
                throw new InflateException(type.FullName + " has no (Context, IAttributeSet) or (Context) constructor");
            }
        }
    }

    /// <summary>
    /// Resolves attribute values of one layout or menu file: ids, @string/ texts in the device's
    /// language, dimensions, drawables and colours (stand-in only).
    /// </summary>
    public sealed class LayoutContext
    {
        public LayoutContext(string file)
        {
            File = file;
        }

        public string File { get; }

        private static ResourceTable Table => Android.App.AndroidHost.ResourceTable;
        private static Java.Util.Locale Locale => Android.App.AndroidHost.AppResources.Configuration.Locale;

        /// <summary>An element's attributes by local name; the first of equal names wins.</summary>
        public static IReadOnlyDictionary<string, string> AttributesOf(XElement element)
        {
            var d = new Dictionary<string, string>();
            foreach (var a in element.Attributes())
            {
                if (a.IsNamespaceDeclaration)
                {
                    continue;
                }
                if (!d.ContainsKey(a.Name.LocalName))
                {
                    d[a.Name.LocalName] = a.Value;
                }
            }
            return d;
        }

        public string Where(XElement element)
        {
            var line = ((IXmlLineInfo)element).HasLineInfo() ? " line #" + ((IXmlLineInfo)element).LineNumber : string.Empty;
            return "Layout file " + Path.GetFileName(Path.GetDirectoryName(File)) + "/" + Path.GetFileName(File) + line;
        }

        /// <summary>"@+id/name" or "@id/name" as an id (android:id/x gives the framework id or -1).</summary>
        public int IdOf(string reference)
        {
            if (reference.StartsWith("@android:id/", StringComparison.Ordinal))
            {
                return reference == "@android:id/content" ? Window.ContentId : View.NoId;
            }
            var name = reference.Substring(reference.IndexOf('/') + 1);
            return Table.EnsureId(name);
        }

        public bool Bool(string value) => string.Equals(Table.ResolveReference(value, Locale?.Language, Locale?.Country), "true", StringComparison.OrdinalIgnoreCase);

        /// <summary>Literal text as written, "@string/x" in the device's language.</summary>
        public string Text(string value)
        {
            if (value.StartsWith("@string/", StringComparison.Ordinal) || value.StartsWith("@android:string/", StringComparison.Ordinal))
            {
                return Table.ResolveReference(value, Locale?.Language, Locale?.Country);
            }
            if (value.StartsWith("\\@", StringComparison.Ordinal) || value.StartsWith("\\?", StringComparison.Ordinal))
            {
                return value.Substring(1);
            }
            return value;
        }

        public float Dimension(string value) => ResourceTable.ParseDimension(Table.ResolveReference(value, Locale?.Language, Locale?.Country), Android.App.AndroidHost.AppResources.DisplayMetrics);

        public Android.Graphics.Color Color(string value) => Table.ParseColorValue(value, Locale?.Language, Locale?.Country);

        /// <summary>The id of "@drawable/x" or "@mipmap/x" (0 with a name only when the Resource class lacks it).</summary>
        public (int id, string name) ImageResource(string value)
        {
            var body = value.TrimStart('@');
            var slash = body.IndexOf('/');
            var kind = slash > 0 ? body.Substring(0, slash) : "drawable";
            var name = slash > 0 ? body.Substring(slash + 1) : body;
            var id = Table.IdOf(kind, name);
            if (id == 0 && Table.FindFile(kind, name) == null)
            {
                throw new Resources.NotFoundException(value + " is neither in the Resource class nor in " + Table.ResourcesFolder + "/" + kind + "*/");
            }
            return (id, name);
        }

        /// <summary>A background or icon value: "#colour", "@color/x", "@drawable/x", "@mipmap/x".</summary>
        public Drawable Drawable(string value)
        {
            if (value == "@null")
            {
                return null;
            }
            if (value.StartsWith("#", StringComparison.Ordinal) || value.StartsWith("@color/", StringComparison.Ordinal) || value.StartsWith("@android:color/", StringComparison.Ordinal))
            {
                return new ColorDrawable(Color(value));
            }
            if (value.StartsWith("?", StringComparison.Ordinal))
            {
                return null;
            }
            var (id, name) = ImageResource(value);
            return Android.Graphics.Drawables.Drawable.FromResource(id, name);
        }
    }
}
