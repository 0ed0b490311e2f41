// Stand-in for Android.Views.IMenu and IMenuItem (Mono.Android): a menu read from the app's
// Resources/menu/NAME.xml (items with an id; the app sets their titles).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Android.Views
{
    public interface IMenu
    {
        IMenuItem GetItem(int index);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsChecked { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetChecked(bool @checked);
    }

    /// <summary>A plain menu (stand-in of the platform's MenuBuilder).</summary>
    public class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItem> items = new List<MenuItem>();

        public IReadOnlyList<MenuItem> Items => items;

        public IMenuItem GetItem(int index) => items[index];

        /// <summary>Adds the items of Resources/menu/NAME.xml (stand-in of MenuInflater.Inflate).</summary>
        internal void Inflate(int menuRes)
        {
            // Only each item's id is read, unlike Android's MenuInflater: titles, icons, checkable
            // state, and items inside groups or submenus are ignored.
            foreach (var e in XDocument.Load(Android.App.AndroidHost.ResourceTable.FileOf(menuRes)).Root.Elements().Where(x => x.Name.LocalName == "item"))
            {
                var id = e.Attributes().FirstOrDefault(a => a.Name.LocalName == "id")?.Value;
                items.Add(new MenuItem(id == null ? 0 : LayoutInflater.IdOf(id)));
            }
        }
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        private string title = string.Empty;

        internal MenuItem(int itemId)
        {
            ItemId = itemId;
        }

        public int ItemId { get; }
        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(title);
        public bool IsChecked { get; private set; }

        public IMenuItem SetTitle(string value)
        {
            title = value;
            return this;
        }

        public IMenuItem SetChecked(bool value)
        {
            IsChecked = value;
            return this;
        }

        public override string ToString() => title;
    }
}
