// Stand-in for Android.Views.IMenu, IMenuItem and MenuInflater (Mono.Android): a menu read from
// the app's Resources/menu/NAME.xml (items with id, title, icon, checked, visible, enabled).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(string title);
        void RemoveItem(int id);
        void Clear();
        bool HasVisibleItems { get; }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsChecked { get; }
        bool IsCheckable { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        Drawable Icon { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int titleRes);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
    }

    /// <summary>A plain menu (stand-in of the platform's MenuBuilder). Changed raises on every change.</summary>
    public class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItem> items = new List<MenuItem>();

        /// <summary>Raised when items are added, removed or changed (stand-in only).</summary>
        public event EventHandler Changed;

        internal void RaiseChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public IReadOnlyList<MenuItem> Items => items;

        public int Size() => items.Count;
        public IMenuItem GetItem(int index) => index >= 0 && index < items.Count ? items[index] : throw new IndexOutOfRangeException("Menu has " + items.Count + " items, no item " + index);
        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);
        public bool HasVisibleItems => items.Any(i => i.IsVisible);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(this, groupId, itemId, order, title);
            items.Add(item);
            RaiseChanged();
            return item;
        }

        public IMenuItem Add(string title) => Add(0, 0, 0, title);

        public void RemoveItem(int id)
        {
            items.RemoveAll(i => i.ItemId == id);
            RaiseChanged();
        }

        public void Clear()
        {
            items.Clear();
            RaiseChanged();
        }

        /// <summary>Adds the items of Resources/menu/NAME.xml (stand-in of MenuInflater.Inflate).</summary>
        internal void Inflate(int menuRes)
        {
            var table = Android.App.AndroidHost.ResourceTable;
            var file = table.FileOf(menuRes) ?? throw new Android.Content.Res.Resources.NotFoundException("Menu file for " + table.NameOf(menuRes) + " is not in " + table.ResourcesFolder + "/menu/");
            var layout = new LayoutContext(file);
            foreach (var e in XDocument.Load(file).Root.Descendants().Where(x => x.Name.LocalName == "item"))
            {
                var a = e.Attributes().GroupBy(x => x.Name.LocalName).ToDictionary(g => g.Key, g => g.First().Value);
                var id = a.TryGetValue("id", out var idText) ? layout.IdOf(idText) : 0;
                var title = a.TryGetValue("title", out var t) ? layout.Text(t) : string.Empty;
                var item = new MenuItem(this, 0, id, items.Count, title);
                if (a.TryGetValue("icon", out var icon))
                {
                    item.SetIcon(layout.Drawable(icon));
                }
                if (a.TryGetValue("checked", out var c))
                {
                    item.SetChecked(layout.Bool(c));
                }
                if (a.TryGetValue("visible", out var v))
                {
                    item.SetVisible(layout.Bool(v));
                }
                if (a.TryGetValue("enabled", out var en))
                {
                    item.SetEnabled(layout.Bool(en));
                }
                items.Add(item);
            }
            RaiseChanged();
        }
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        private readonly Menu menu;
        private string title;
        private bool isChecked, isCheckable, isVisible = true, isEnabled = true;
        private Drawable icon;

        internal MenuItem(Menu menu, int groupId, int itemId, int order, string title)
        {
            this.menu = menu;
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            this.title = title;
        }

        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }

        /// <summary>The title as text (stand-in only).</summary>
        public string Title => title;

        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(title);
        public bool IsChecked => isChecked;
        public bool IsCheckable => isCheckable;
        public bool IsVisible => isVisible;
        public bool IsEnabled => isEnabled;
        public Drawable Icon => icon;

        private IMenuItem Changed()
        {
            menu?.RaiseChanged();
            return this;
        }

        public IMenuItem SetTitle(string value) { title = value; return Changed(); }
        public IMenuItem SetTitle(int titleRes) => SetTitle(Android.App.AndroidHost.AppResources.GetString(titleRes));
        public IMenuItem SetTitle(Java.Lang.ICharSequence value) => SetTitle(value?.ToString());
        public IMenuItem SetChecked(bool value) { isChecked = value; return Changed(); }
        public IMenuItem SetCheckable(bool value) { isCheckable = value; return Changed(); }
        public IMenuItem SetVisible(bool value) { isVisible = value; return Changed(); }
        public IMenuItem SetEnabled(bool value) { isEnabled = value; return Changed(); }
        public IMenuItem SetIcon(int iconRes) => SetIcon(iconRes == 0 ? null : Android.App.AndroidHost.ResourceTable.GetDrawable(iconRes));
        public IMenuItem SetIcon(Drawable value) { icon = value; return Changed(); }

        public override string ToString() => title;
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context)
        {
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            if (menu is Menu m)
            {
                m.Inflate(menuRes);
            }
            else
            {
                throw new NotSupportedException("The stand-in inflates menus into Android.Views.Menu only");
            }
        }
    }
}
