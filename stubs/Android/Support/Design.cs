// Stand-in for Android.Support.Design.Widget and .Internal (Xamarin.Android.Support.Design):
// BottomNavigationView (its menu from app:menu / local:menu, one BottomNavigationItemView per item
// inside a BottomNavigationMenuView; tapping an item selects it), TabLayout (one tab view per tab;
// SetupWithViewPager takes the pager adapter's page titles and follows the pager both ways),
// TextInputLayout, TextInputEditText, CoordinatorLayout, AppBarLayout, CollapsingToolbarLayout and
// FloatingActionButton.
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
        private IOnNavigationItemSelectedListener selectedListener;
        private IOnNavigationItemReselectedListener reselectedListener;

        public BottomNavigationView(Context context) : base(context)
        {
            menuView = new BottomNavigationMenuView(context, this);
            AddView(menuView);
            menu.Changed += (s, e) => menuView.UpdateMenuView();
        }

        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            menuView = new BottomNavigationMenuView(context, this);
            AddView(menuView);
            menu.Changed += (s, e) => menuView.UpdateMenuView();
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;
        public event EventHandler<NavigationItemReselectedEventArgs> NavigationItemReselected;

        public IMenu Menu => menu;
        public int MaxItemCount => 5;
        public int LabelVisibilityMode { get; set; }
        public bool ItemHorizontalTranslationEnabled { get; set; }

        public int SelectedItemId
        {
            get => menu.Items.FirstOrDefault(i => i.IsChecked)?.ItemId ?? 0;
            set
            {
                var item = menu.FindItem(value);
                if (item != null)
                {
                    Select(item);
                }
            }
        }

        public void InflateMenu(int resId) => menu.Inflate(resId);

        public void SetOnNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => selectedListener = listener;
        public void SetOnNavigationItemReselectedListener(IOnNavigationItemReselectedListener listener) => reselectedListener = listener;

        /// <summary>What a tap on an item does (the platform's menu callback).</summary>
        internal void Select(IMenuItem item)
        {
            if (!item.IsEnabled)
            {
                return;
            }
            var hasReselect = reselectedListener != null || NavigationItemReselected != null;
            if (hasReselect && item.ItemId == SelectedItemId)
            {
                reselectedListener?.OnNavigationItemReselected(item);
                NavigationItemReselected?.Invoke(this, new NavigationItemReselectedEventArgs(item));
                return;
            }
            bool show = true;
            if (selectedListener != null)
            {
                show = selectedListener.OnNavigationItemSelected(item);
            }
            if (NavigationItemSelected != null)
            {
                var args = new NavigationItemSelectedEventArgs(true, item);
                NavigationItemSelected(this, args);
                show = args.Handled;
            }
            if (show)
            {
                foreach (var i in menu.Items)
                {
                    i.SetChecked(i.ItemId == item.ItemId);
                }
            }
        }

        protected internal override void ApplyLayoutAttributes(IAttributeSet attrs, LayoutContext layout)
        {
            base.ApplyLayoutAttributes(attrs, layout);
            if (attrs.Values.TryGetValue("menu", out var m))
            {
                var id = Android.App.AndroidHost.ResourceTable.IdOfReference(m);
                if (id == 0)
                {
                    throw new Android.Content.Res.Resources.NotFoundException(m + " is not in the app's Resource.Menu");
                }
                menu.Inflate(id);
                if (menu.Size() > 0 && !menu.Items.Any(i => i.IsChecked))
                {
                    menu.Items[0].SetChecked(true);
                }
            }
        }

        public interface IOnNavigationItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem item);
        }

        public interface IOnNavigationItemReselectedListener
        {
            void OnNavigationItemReselected(IMenuItem item);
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

        public class NavigationItemReselectedEventArgs : EventArgs
        {
            public NavigationItemReselectedEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }
        }
    }

    public class TabLayout : HorizontalScrollView
    {
        public const int ModeScrollable = 0;
        public const int ModeFixed = 1;
        public const int GravityFill = 0;
        public const int GravityCenter = 1;

        private readonly List<Tab> tabs = new List<Tab>();
        private readonly LinearLayout strip;
        private Android.Support.V4.View.ViewPager pager;
        private Tab selected;

        public TabLayout(Context context) : base(context)
        {
            strip = new LinearLayout(context);
            AddView(strip);
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            strip = new LinearLayout(context);
            AddView(strip);
        }

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public event EventHandler<TabReselectedEventArgs> TabReselected;

        public int TabCount => tabs.Count;
        public int SelectedTabPosition => selected?.Position ?? -1;
        public int TabMode { get; set; } = ModeFixed;
        public int TabGravity { get; set; } = GravityFill;

        public Tab NewTab() => new Tab(this);

        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;

        public void AddTab(Tab tab) => AddTab(tab, tabs.Count == 0);

        public void AddTab(Tab tab, bool setSelected)
        {
            tab.Position = tabs.Count;
            tabs.Add(tab);
            strip.AddView(tab.View);
            if (setSelected)
            {
                SelectTab(tab);
            }
        }

        public void RemoveAllTabs()
        {
            tabs.Clear();
            strip.RemoveAllViews();
            selected = null;
        }

        public void AddOnTabSelectedListener(IOnTabSelectedListener listener)
        {
            TabSelected += (s, e) => listener.OnTabSelected(e.Tab);
            TabUnselected += (s, e) => listener.OnTabUnselected(e.Tab);
            TabReselected += (s, e) => listener.OnTabReselected(e.Tab);
        }

        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager) => SetupWithViewPager(viewPager, true);

        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager, bool autoRefresh)
        {
            if (pager != null)
            {
                pager.PageSelected -= OnPageSelected;
                pager.Populated -= OnPagerPopulated;
                pager.AdapterChanged -= OnPagerPopulated;
            }
            pager = viewPager;
            if (pager != null)
            {
                pager.PageSelected += OnPageSelected;
                pager.Populated += OnPagerPopulated;
                pager.AdapterChanged += OnPagerPopulated;
            }
            RefreshFromPager();
        }

        private void OnPagerPopulated(object sender, EventArgs e) => RefreshFromPager();

        private void OnPageSelected(object sender, Android.Support.V4.View.ViewPager.PageSelectedEventArgs e)
        {
            var tab = GetTabAt(e.Position);
            if (tab != null && tab != selected)
            {
                SelectTab(tab);
            }
        }

        private void RefreshFromPager()
        {
            var adapter = pager?.Adapter;
            var titles = new List<string>();
            if (adapter != null)
            {
                for (int i = 0; i < adapter.Count; i++)
                {
                    titles.Add(adapter.GetPageTitle(i));
                }
            }
            if (titles.SequenceEqual(tabs.Select(t => t.Text)) && (selected?.Position ?? -1) == (tabs.Count == 0 ? -1 : pager.CurrentItem))
            {
                return;
            }
            RemoveAllTabs();
            foreach (var title in titles)
            {
                AddTab(NewTab().SetText(title), false);
            }
            var current = GetTabAt(pager?.CurrentItem ?? 0);
            if (current != null)
            {
                selected = current;
            }
        }

        internal void SelectTab(Tab tab)
        {
            if (tab == selected)
            {
                if (tab != null)
                {
                    TabReselected?.Invoke(this, new TabReselectedEventArgs(tab));
                }
                return;
            }
            var old = selected;
            selected = tab;
            if (old != null)
            {
                TabUnselected?.Invoke(this, new TabUnselectedEventArgs(old));
            }
            if (tab != null)
            {
                TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
                if (pager != null && pager.CurrentItem != tab.Position)
                {
                    pager.CurrentItem = tab.Position;
                }
            }
        }

        internal bool IsSelected(Tab tab) => tab == selected;

        public override string Describe() => null;

        public class Tab : Java.Lang.Object
        {
            private readonly TabLayout parent;

            internal Tab(TabLayout parent)
            {
                this.parent = parent;
                View = new TabView(parent.Context, this);
            }

            public string Text { get; private set; }
            public int Position { get; internal set; } = -1;
            public object Tag { get; set; }
            public bool IsSelected => parent.IsSelected(this);
            public Android.Views.View CustomView { get; private set; }
            internal TabView View { get; }

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            public Tab SetText(int resId) => SetText(Android.App.AndroidHost.AppResources.GetString(resId));

            public Tab SetIcon(int resId) => this;

            public Tab SetCustomView(Android.Views.View view)
            {
                CustomView = view;
                return this;
            }

            public Tab SetTag(object tag)
            {
                Tag = tag;
                return this;
            }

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

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }

        public class TabUnselectedEventArgs : TabSelectedEventArgs
        {
            public TabUnselectedEventArgs(Tab tab) : base(tab)
            {
            }
        }

        public class TabReselectedEventArgs : TabSelectedEventArgs
        {
            public TabReselectedEventArgs(Tab tab) : base(tab)
            {
            }
        }

        public interface IOnTabSelectedListener
        {
            void OnTabSelected(Tab tab);
            void OnTabUnselected(Tab tab);
            void OnTabReselected(Tab tab);
        }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
        }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
        }

        public EditText EditText => SelfAndDescendants().OfType<EditText>().FirstOrDefault();
        public string Hint { get; set; }
        public string Error { get; set; }
        public bool ErrorEnabled { get; set; }
        public bool HintEnabled { get; set; } = true;
        public bool PasswordVisibilityToggleEnabled { get; set; }

        protected internal override void ApplyLayoutAttributes(IAttributeSet attrs, LayoutContext layout)
        {
            base.ApplyLayoutAttributes(attrs, layout);
            if (attrs.Values.TryGetValue("hint", out var h))
            {
                Hint = layout.Text(h);
            }
        }

        public override string Describe() => Error != null ? "error=" + Android.App.ScreenText.Quote(Error) : null;
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context)
        {
        }

        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
        }

        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
        }

        public void SetExpanded(bool expanded) { }
    }

    public class CollapsingToolbarLayout : FrameLayout
    {
        public CollapsingToolbarLayout(Context context) : base(context)
        {
        }

        public CollapsingToolbarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Title { get; set; }
    }

    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context)
        {
        }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
    }

    public class Snackbar : Java.Lang.Object
    {
        public const int LengthShort = -1;
        public const int LengthLong = 0;
        private string text;

        private Snackbar(string text)
        {
            this.text = text;
        }

        public static Snackbar Make(Android.Views.View view, string text, int duration) => new Snackbar(text);

        public Snackbar SetAction(string text, Action<Android.Views.View> clickHandler) => this;

        public void Show() => Android.App.AndroidHost.AddToast(text);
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

        /// <summary>Makes one item view per menu item again.</summary>
        public void UpdateMenuView()
        {
            var items = ((Menu)owner.Menu).Items;
            var views = Children.OfType<BottomNavigationItemView>().ToList();
            if (views.Count == items.Count && views.Zip(items, (v, i) => v.ItemData == i).All(b => b))
            {
                return;
            }
            RemoveAllViews();
            foreach (var item in items)
            {
                AddView(new BottomNavigationItemView(Context, owner, item));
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
        public bool Shifting { get; private set; }

        public void SetShifting(bool shifting) => Shifting = shifting;

        public void SetChecked(bool @checked) => ItemData.SetChecked(@checked);

        public override ViewStates Visibility
        {
            get => ItemData.IsVisible ? base.Visibility : ViewStates.Gone;
            set => base.Visibility = value;
        }

        public override bool PerformClick()
        {
            owner.Select(ItemData);
            base.PerformClick();
            return true;
        }

        public override string ShownText => ItemData.TitleFormatted?.ToString();

        public override string Describe()
        {
            var icon = ItemData.Icon?.Description;
            return Android.App.ScreenText.Quote(ShownText ?? string.Empty) + (ItemData.IsChecked ? " [selected]" : string.Empty) + (ItemData.IsEnabled ? string.Empty : " [disabled]");
        }

        public override bool AlwaysListed => true;
    }
}
