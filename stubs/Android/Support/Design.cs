// Stand-in for Android.Support.Design.Widget and .Internal (Xamarin.Android.Support.Design):
// BottomNavigationView (its menu from local:menu, one BottomNavigationItemView per item inside a
// BottomNavigationMenuView; tapping an item selects it), TabLayout (one tab view per page title
// of the pager given to SetupWithViewPager, following the pager both ways) and TextInputLayout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.Design.Internal;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class BottomNavigationView : FrameLayout
    {
        private readonly Menu menu = new Menu();
        private readonly BottomNavigationMenuView menuView;

        public BottomNavigationView(Context context) : this(context, null)
        {
        }

        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            menuView = new BottomNavigationMenuView(context, this);
            AddView(menuView);
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public IMenu Menu => menu;

        /// <summary>What a tap on an item does (the platform's menu callback).</summary>
        internal void Select(IMenuItem item)
        {
            var args = new NavigationItemSelectedEventArgs(true, item);
            NavigationItemSelected?.Invoke(this, args);
            if (args.Handled)
            {
                foreach (var i in menu.Items)
                {
                    i.SetChecked(i.ItemId == item.ItemId);
                }
            }
        }

        protected internal override void ApplyLayoutAttributes(IReadOnlyDictionary<string, string> a)
        {
            base.ApplyLayoutAttributes(a);
            if (a.TryGetValue("menu", out var m))
            {
                menu.Inflate(Android.App.AndroidHost.ResourceTable.IdOfReference(m));
                menu.Items.FirstOrDefault()?.SetChecked(true);
                menuView.UpdateMenuView();
            }
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
    }

    public class TabLayout : HorizontalScrollView
    {
        private readonly List<Tab> tabs = new List<Tab>();
        private readonly LinearLayout strip;
        private Android.Support.V4.View.ViewPager pager;
        private Tab selected;

        public TabLayout(Context context) : this(context, null)
        {
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            strip = new LinearLayout(context);
            AddView(strip);
        }

        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager)
        {
            pager = viewPager;
            pager.PageSelected += (s, e) => selected = tabs.ElementAtOrDefault(e.Position) ?? selected;
            pager.Populated += (s, e) => RefreshFromPager();
            pager.AdapterChanged += (s, e) => RefreshFromPager();
            RefreshFromPager();
        }

        private void RefreshFromPager()
        {
            var adapter = pager.Adapter;
            var titles = Enumerable.Range(0, adapter?.Count ?? 0).Select(i => adapter.GetPageTitle(i)).ToList();
            if (!titles.SequenceEqual(tabs.Select(t => t.Text)))
            {
                tabs.Clear();
                strip.RemoveAllViews();
                foreach (var title in titles)
                {
                    var tab = new Tab(this, tabs.Count, title);
                    tabs.Add(tab);
                    strip.AddView(tab.View);
                }
            }
            selected = tabs.ElementAtOrDefault(pager.CurrentItem);
        }

        internal void SelectTab(Tab tab)
        {
            selected = tab;
            pager.CurrentItem = tab.Position;
        }

        internal bool IsSelected(Tab tab) => tab == selected;

        public class Tab : Java.Lang.Object
        {
            private readonly TabLayout parent;

            internal Tab(TabLayout parent, int position, string text)
            {
                this.parent = parent;
                Position = position;
                Text = text;
                View = new TabView(parent.Context, this);
            }

            public string Text { get; }
            public int Position { get; }
            public bool IsSelected => parent.IsSelected(this);
            internal TabView View { get; }

            public void Select() => parent.SelectTab(this);
        }

        /// <summary>The view of one tab; a tap selects it.</summary>
        public class TabView : LinearLayout
        {
            private readonly Tab tab;

            internal TabView(Context context, Tab tab) : base(context)
            {
                this.tab = tab;
                Clickable = true;
            }

            public override bool PerformClick()
            {
                tab.Select();
                base.PerformClick();
                return true;
            }

            public override string ShownText => tab.Text;

            public override string Describe() => Android.App.ScreenText.Quote(tab.Text ?? string.Empty) + (tab.IsSelected ? " [selected]" : string.Empty);

            public override bool AlwaysListed => true;
        }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
        }

        public EditText EditText => SelfAndDescendants().OfType<EditText>().FirstOrDefault();
        /// <summary>
        /// This stub only stores the hint and does not show it. The Android TextInputLayout
        /// displays its hint as a floating label above the field.
        /// </summary>
        public string Hint { get; set; }
        /// <summary>
        /// This stub only stores the error, and the value shows up only through Describe. The
        /// Android TextInputLayout draws the error text below the field.
        /// </summary>
        public string Error { get; set; }

        public override string Describe() => Error != null ? "error=" + Android.App.ScreenText.Quote(Error) : null;
    }
}

namespace Android.Support.Design.Internal
{
    /// <summary>The row of item views inside a BottomNavigationView.</summary>
    public class BottomNavigationMenuView : ViewGroup
    {
        private readonly Android.Support.Design.Widget.BottomNavigationView owner;

        internal BottomNavigationMenuView(Context context, Android.Support.Design.Widget.BottomNavigationView owner) : base(context)
        {
            this.owner = owner;
        }

        /// <summary>Makes one item view per menu item again, unless they are there.</summary>
        public void UpdateMenuView()
        {
            var items = ((Menu)owner.Menu).Items;
            if (!Children.OfType<BottomNavigationItemView>().Select(v => v.ItemData).SequenceEqual(items))
            {
                RemoveAllViews();
                foreach (var item in items)
                {
                    AddView(new BottomNavigationItemView(Context, owner, item));
                }
            }
        }
    }

    /// <summary>One item of a BottomNavigationView: its id is the menu item's id; a tap selects it.</summary>
    public class BottomNavigationItemView : FrameLayout
    {
        private readonly Android.Support.Design.Widget.BottomNavigationView owner;

        internal BottomNavigationItemView(Context context, Android.Support.Design.Widget.BottomNavigationView owner, IMenuItem item) : base(context)
        {
            this.owner = owner;
            ItemData = item;
            Id = item.ItemId;
            Clickable = true;
        }

        public IMenuItem ItemData { get; }

        /// <summary>
        /// This stub's empty body ignores the argument, so shifting mode changes nothing here. In
        /// the Android support library, this call switches the item between shifting and fixed
        /// layout, which changes how its label is shown.
        /// </summary>
        public void SetShifting(bool shifting)
        {
        }

        public void SetChecked(bool @checked) => ItemData.SetChecked(@checked);

        public override bool PerformClick()
        {
            owner.Select(ItemData);
            base.PerformClick();
            return true;
        }

        public override string ShownText => ItemData.TitleFormatted.ToString();

        public override string Describe() => Android.App.ScreenText.Quote(ShownText) + (ItemData.IsChecked ? " [selected]" : string.Empty);

        public override bool AlwaysListed => true;
    }
}
