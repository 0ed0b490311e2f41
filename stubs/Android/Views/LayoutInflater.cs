// Stand-in for Android.Views.LayoutInflater (Mono.Android): reads the app's
// Resources/layout/NAME.xml and creates its views.
//
// A tag without a dot names a type of Android.Widget, Android.Views or Android.Webkit; a dotted tag
// is the full .NET name of a View type in a loaded assembly, matched case-insensitively
// (android.support.design.widget.BottomNavigationView, VelreRen.Droid.Utils.CustomViewPager).
// A view is created through its (Context, IAttributeSet) constructor; then
// View.ApplyLayoutAttributes applies the attributes the app's layouts use (id, layout_width,
// layout_height, orientation, text, src, menu; see each view type).
//
// The binder's hook: Inflate(layoutId, root, attachToRoot, onViewCreated) hands every view it
// creates, with its attributes by local name ("id", "MvxBind", "MvxItemTemplate"), to
// onViewCreated after the view's children were created and before it is added to its parent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly Dictionary<string, Type> resolved = new Dictionary<string, Type>();

        public LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Inflate(resource, root, attachToRoot, null);

        /// <summary>Inflates a layout, calling onViewCreated for each view created (see the file's head).</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot, Action<View, IReadOnlyDictionary<string, string>> onViewCreated)
        {
            var table = Android.App.AndroidHost.ResourceTable;
            var file = table.FileOf(resource) ?? throw new Android.Content.Res.Resources.NotFoundException("Layout " + table.NameOf(resource) + " has no file");
            var view = Create(XDocument.Load(file, LoadOptions.SetLineInfo).Root, file, onViewCreated);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private View Create(XElement element, string file, Action<View, IReadOnlyDictionary<string, string>> onViewCreated)
        {
            var tag = element.Name.LocalName;
            var where = "Layout file " + System.IO.Path.GetFileName(file) + " line #" + ((System.Xml.IXmlLineInfo)element).LineNumber + ": ";
            var type = ResolveViewType(tag) ?? throw new InflateException(where + "Error inflating class " + tag + ": no such view type in the loaded assemblies");
            var values = element.Attributes().Where(a => !a.IsNamespaceDeclaration).GroupBy(a => a.Name.LocalName).ToDictionary(g => g.Key, g => g.First().Value);
            View view;
            try
            {
                view = (View)Activator.CreateInstance(type, Context, new AttributeSet());
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException(where + "Error inflating class " + tag + ": " + e.InnerException?.GetType().Name + ": " + e.InnerException?.Message, e.InnerException);
            }
            view.ApplyLayoutAttributes(values);
            foreach (var child in element.Elements())
            {
                var parent = view as ViewGroup ?? throw new InflateException(where + "<" + tag + "> is not a ViewGroup and cannot hold <" + child.Name.LocalName + ">");
                parent.AddView(Create(child, file, onViewCreated));
            }
            onViewCreated?.Invoke(view, values);
            return view;
        }

        /// <summary>The view type for a tag name (see the file's head), or null.</summary>
        public static Type ResolveViewType(string tag)
        {
            lock (resolved)
            {
                if (!resolved.TryGetValue(tag, out var type))
                {
                    var types = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(Android.App.AndroidHost.SafeTypes)
                        .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract).ToList();
                    var names = tag.Contains('.') ? new[] { tag } : new[] { "Android.Widget." + tag, "Android.Views." + tag, "Android.Webkit." + tag };
                    type = names.Select(n => types.FirstOrDefault(t => string.Equals(t.FullName, n, StringComparison.OrdinalIgnoreCase))).FirstOrDefault(t => t != null);
                    if (type != null)
                    {
                        resolved[tag] = type;
                    }
                }
                return type;
            }
        }

        /// <summary>"@+id/name" or "@id/name" as an id (stand-in only).</summary>
        internal static int IdOf(string reference) => Android.App.AndroidHost.ResourceTable.EnsureId(reference.Substring(reference.IndexOf('/') + 1));

        /// <summary>Literal text as written, "@string/x" from values/ (stand-in only).</summary>
        internal static string Text(string value) => value.StartsWith("@string/", StringComparison.Ordinal) ? Android.App.AndroidHost.ResourceTable.Value("string", value.Substring(8)) : value;

        /// <summary>"match_parent" -1, "wrap_content" -2, else the number before the unit (stand-in only).</summary>
        internal static int Size(string value) => value == "match_parent" || value == "fill_parent" ? -1 : value == "wrap_content" ? -2 : int.Parse(new string(value.TakeWhile(char.IsDigit).ToArray()));
    }
}
