// Stand-in for MvvmCross 6's Android binding (MvvmCross.Platforms.Android.Binding): the subset of
// `local:MvxBind` that VelreRen's layouts use. "Target Path[, Converter=Name][, ConverterParameter=Value]"
// or "Target Converter(Path[, Path2 or 'literal'])"; "." is the data context itself. Targets are
// view properties set by name, plus Click, ItemClick, DrawableId, Bitmap, TextColor and the
// two-way Text, Query and SelectedItem.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.UI;

namespace MvvmCross.Platforms.Android.Binding
{
    /// <summary>
    /// The value converters of the loaded assemblies, by name less "ValueConverter" or "Converter".
    /// </summary>
    public static class MvxValueConverters
    {
        static Dictionary<string, IMvxValueConverter> converters;

        /// <summary>A new setup makes its converters anew, as each MvvmCross setup does.</summary>
        public static void Clear() => converters = null;

        public static IMvxValueConverter Find(string name)
        {
            if (converters == null)
            {
                converters = new Dictionary<string, IMvxValueConverter>();
                var types = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .Where(t => typeof(IMvxValueConverter).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
                foreach (var type in types)
                {
                    var key = type.Name.EndsWith("ValueConverter") ? type.Name.Substring(0, type.Name.Length - 14)
                        : type.Name.EndsWith("Converter") ? type.Name.Substring(0, type.Name.Length - 9) : type.Name;
                    converters[key] = (IMvxValueConverter)Activator.CreateInstance(type);
                }
            }
            if (!converters.TryGetValue(name, out var converter))
                throw new InvalidOperationException("No value converter named " + name);
            return converter;
        }
    }

    /// <summary>
    /// One binding of one view target to a path of the data context.
    /// </summary>
    public class MvxViewBinding
    {
        readonly View view;
        readonly string target;
        string path = ".";
        string parameterPath;
        object parameter;
        IMvxValueConverter converter;
        object dataContext;
        INotifyPropertyChanged owner;
        bool updatingView;

        public MvxViewBinding(View view, string description)
        {
            this.view = view;
            description = description.Trim();
            var space = description.IndexOfAny(new[] { ' ', '\t' });
            target = space < 0 ? description : description.Substring(0, space);
            var source = space < 0 ? "." : description.Substring(space + 1).Trim();
            var open = source.IndexOf('(');
            if (open > 0 && source.EndsWith(")") && !source.Contains("="))
            {
                converter = MvxValueConverters.Find(source.Substring(0, open).Trim());
                var arguments = source.Substring(open + 1, source.Length - open - 2).Split(',').Select(a => a.Trim()).ToArray();
                path = arguments[0];
                if (arguments.Length > 1)
                {
                    if (IsLiteral(arguments[1]))
                        parameter = Unquote(arguments[1]);
                    else
                        parameterPath = arguments[1];
                }
            }
            else
            {
                var parts = source.Split(',').Select(p => p.Trim()).ToArray();
                path = parts[0].Length == 0 ? "." : parts[0];
                foreach (var part in parts.Skip(1))
                {
                    var equals = part.IndexOf('=');
                    var key = part.Substring(0, equals).Trim();
                    var value = part.Substring(equals + 1).Trim();
                    if (key == "Converter")
                        converter = MvxValueConverters.Find(value);
                    else if (key == "ConverterParameter")
                        parameter = Unquote(value);
                }
            }
            HookViewEvents();
        }

        static bool IsLiteral(string text) => text.StartsWith("'") || text.StartsWith("\"") || char.IsDigit(text[0]);
        static string Unquote(string text) => text.Trim('\'', '"');

        public object DataContext
        {
            get => dataContext;
            set
            {
                if (dataContext is INotifyPropertyChanged oldSource)
                    oldSource.PropertyChanged -= OnSourceChanged;
                dataContext = value;
                if (dataContext is INotifyPropertyChanged newSource)
                    newSource.PropertyChanged += OnSourceChanged;
                UpdateView();
            }
        }

        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            var first = path.Split('.', '[')[0];
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == first || e.PropertyName == parameterPath || path == ".")
                UpdateView();
        }

        static object Evaluate(object source, string path)
        {
            if (path == "." || source == null)
                return source;
            foreach (var segment in path.Split('.'))
            {
                var name = segment;
                string key = null;
                if (segment.EndsWith("]"))
                {
                    var open = segment.IndexOf('[');
                    key = segment.Substring(open + 1, segment.Length - open - 2);
                    name = segment.Substring(0, open);
                }
                if (name.Length > 0)
                {
                    var property = source?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                    source = property?.GetValue(source);
                }
                if (key != null)
                {
                    // Only an indexer that takes a string is looked up, so a numeric key such as
                    // "[0]" on a list gives null here; MvvmCross's binding paths also resolve
                    // integer indexers.
                    var indexer = source?.GetType().GetProperty("Item", new[] { typeof(string) });
                    source = indexer?.GetValue(source, new object[] { key });
                }
                if (source == null)
                    return null;
            }
            return source;
        }

        object SourceValue()
        {
            var value = Evaluate(dataContext, path);
            if (converter == null)
                return value;
            var converterParameter = parameterPath != null ? Evaluate(dataContext, parameterPath) : parameter;
            try
            {
                return converter.Convert(value, typeof(object), converterParameter, CultureInfo.CurrentUICulture);
            }
            catch (Exception e)
            {
                // As MvvmCross: a converter that throws is logged and the target gets no value.
                global::Android.Util.Log.Error("MvxBind", "Problem seen during binding execution: " + e.Message);
                return null;
            }
        }

        void UpdateView()
        {
            if (target == "Click" || dataContext == null && path != ".")
                return;
            ObserveOwner();
            var value = SourceValue();
            updatingView = true;
            try
            {
                SetTarget(value);
            }
            finally
            {
                updatingView = false;
            }
        }

        /// <summary>
        /// As MvvmCross's chained bindings: "A.B" also follows the changes that A itself notifies.
        /// </summary>
        void ObserveOwner()
        {
            var names = path.Split('.');
            var next = names.Length > 1 ? Evaluate(dataContext, string.Join(".", names.Take(names.Length - 1))) as INotifyPropertyChanged : null;
            if (next == owner)
                return;
            if (owner != null)
                owner.PropertyChanged -= OnOwnerChanged;
            owner = next;
            if (owner != null)
                owner.PropertyChanged += OnOwnerChanged;
        }

        void OnOwnerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == path.Split('.').Last())
                UpdateView();
        }

        void SetTarget(object value)
        {
            switch (target)
            {
                case "Visibility":
                    view.Visibility = value is bool visible ? (visible ? ViewStates.Visible : ViewStates.Gone) : (ViewStates)value;
                    return;
                case "DrawableId":
                    ((ImageView)view).SetImageResource(value == null ? 0 : Convert.ToInt32(value));
                    return;
                case "Bitmap":
                    ((ImageView)view).SetImageBitmap(value as Bitmap);
                    return;
                case "TextColor":
                    if (value is MvxColor color)
                        ((TextView)view).SetTextColor(new Color(color.ARGB));
                    return;
                case "Text":
                    if (value is Java.Lang.ICharSequence formatted)
                        ((TextView)view).TextFormatted = formatted;
                    else if (((TextView)view).Text != (value?.ToString() ?? string.Empty))
                        ((TextView)view).Text = value?.ToString();
                    return;
            }
            var property = view.GetType().GetProperty(target);
            if (property == null)
                throw new InvalidOperationException("No binding target " + target + " on " + view.GetType().Name);
            if (value != null && property.PropertyType == typeof(string) && !(value is string))
                value = value.ToString();
            property.SetValue(view, value);
        }

        /// <summary>
        /// Commands run on the view's events; what the user types flows back to the source.
        /// </summary>
        void HookViewEvents()
        {
            if (target == "Click")
            {
                // The command is checked with CanExecute only when the view is clicked;
                // MvvmCross's click binding also sets the view's Enabled from CanExecute and
                // follows CanExecuteChanged, which this stub does not do.
                view.Click += (sender, e) =>
                {
                    if (Evaluate(dataContext, path) is ICommand command && command.CanExecute(null))
                        command.Execute(null);
                };
            }
            else if (target == "Text" && view is EditText editText)
            {
                editText.TextChanged += (sender, e) => SetSource(editText.Text);
            }
            else if (target == "Query" && view is global::Android.Support.V7.Widget.SearchView searchView)
            {
                searchView.QueryTextChange += (sender, e) => SetSource(e.NewText);
            }
            else if (target == "SelectedItem" && view is MvxSpinner spinner)
            {
                spinner.ItemSelected += (sender, e) => SetSource(spinner.SelectedItem);
            }
        }

        void SetSource(object value)
        {
            // What the user types is written to the source property as it is; unlike MvvmCross,
            // whose two-way bindings pass the value through the converter's ConvertBack first, no
            // converter is applied on the way back.
            if (updatingView || dataContext == null || path == ".")
                return;
            var names = path.Split('.');
            var owner = Evaluate(dataContext, string.Join(".", names.Take(names.Length - 1).DefaultIfEmpty(".")));
            var property = owner?.GetType().GetProperty(names.Last());
            if (property != null && property.CanWrite)
                property.SetValue(owner, value);
        }
    }

    /// <summary>
    /// The bindings of the views inflated for one data context.
    /// </summary>
    public class MvxBindingContext
    {
        readonly List<MvxViewBinding> bindings = new List<MvxViewBinding>();
        object dataContext;

        public object DataContext
        {
            get => dataContext;
            set
            {
                dataContext = value;
                foreach (var binding in bindings)
                    binding.DataContext = value;
            }
        }

        /// <summary>
        /// Reads the MvvmCross attributes of a view that the layout inflater has just created.
        /// </summary>
        public void OnViewInflated(View view, IReadOnlyDictionary<string, string> attributes)
        {
            if (attributes.TryGetValue("MvxItemTemplate", out var template) && view is IMvxItemTemplateHolder holder)
                holder.ItemTemplateId = global::Android.App.AndroidHost.ResourceTable.IdOfReference(template);
            if (attributes.TryGetValue("MvxBind", out var description))
            {
                foreach (var part in description.Split(';').Where(p => p.Trim().Length > 0))
                {
                    var binding = new MvxViewBinding(view, part);
                    bindings.Add(binding);
                    if (dataContext != null)
                        binding.DataContext = dataContext;
                }
            }
        }

        public View Inflate(int layoutId, ViewGroup root)
        {
            var view = LayoutInflater.From(global::Android.App.Application.Context).Inflate(layoutId, root, false, OnViewInflated);
            DataContext = dataContext;
            return view;
        }
    }
}
