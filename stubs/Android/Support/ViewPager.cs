// Stand-in for Android.Support.V4.View.ViewPager and PagerAdapter (Xamarin.Android.Support.Core.UI).
// The pager instantiates the current page and OffscreenPageLimit pages on each side through its
// adapter (StartUpdate, InstantiateItem, DestroyItem, SetPrimaryItem, FinishUpdate, as a phone's),
// on the looper after its adapter is set or changes (if it is still attached to a window then, as
// a phone lays out only attached views), at once when CurrentItem changes. The screen
// shows only the current page. A horizontal swipe over it turns the page.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        /// <summary>Raised by NotifyDataSetChanged (stand-in of a DataSetObserver).</summary>
        internal event EventHandler DataSetChanged;

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);

        public abstract Java.Lang.Object InstantiateItem(ViewGroup container, int position);

        public abstract void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object);

        public abstract void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object);

        public abstract void FinishUpdate(ViewGroup container);

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();

        public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public class ViewPager : ViewGroup
    {
        private readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object>();
        private PagerAdapter adapter;
        private int current;
        private int offscreenLimit = 1;
        private bool populated, populatePosted, dragging;
        private float downX, downY;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        /// <summary>Raised when the adapter is set or replaced (stand-in of OnAdapterChangeListener).</summary>
        public event EventHandler AdapterChanged;

        /// <summary>Raised after the pages were made again for the adapter's data (stand-in only).</summary>
        public event EventHandler Populated;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                {
                    adapter.DataSetChanged -= OnDataSetChanged;
                    DestroyWhere(p => true);
                    adapter.FinishUpdate(this);
                }
                adapter = value;
                current = 0;
                populated = false;
                if (adapter != null)
                {
                    adapter.DataSetChanged += OnDataSetChanged;
                    PostPopulate();
                }
                AdapterChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int CurrentItem
        {
            get => current;
            set
            {
                if (adapter == null || adapter.Count == 0)
                {
                    return;
                }
                var item = Math.Max(0, Math.Min(adapter.Count - 1, value));
                if (item == current && populated)
                {
                    return;
                }
                var changed = item != current;
                current = item;
                if (populated)
                {
                    Populate();
                }
                else
                {
                    PostPopulate();
                }
                if (changed)
                {
                    PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
                }
            }
        }

        public int OffscreenPageLimit
        {
            get => offscreenLimit;
            set => offscreenLimit = Math.Max(1, value);
        }

        private void DestroyWhere(Func<int, bool> gone)
        {
            foreach (var kv in items.Where(kv => gone(kv.Key)).ToList())
            {
                items.Remove(kv.Key);
                adapter.DestroyItem(this, kv.Key, kv.Value);
            }
        }

        private void OnDataSetChanged(object sender, EventArgs e)
        {
            if (populated)
            {
                // Pages whose position is now "none" go; the rest stay where they are.
                foreach (var kv in items.ToList())
                {
                    var position = adapter.GetItemPosition(kv.Value);
                    if (position == PagerAdapter.PositionNone)
                    {
                        items.Remove(kv.Key);
                        adapter.DestroyItem(this, kv.Key, kv.Value);
                    }
                    else if (position >= 0 && position != kv.Key)
                    {
                        // CurrentItem stays put here even when its page moved. The library's pager
                        // makes the current item follow its page to the new position.
                        items.Remove(kv.Key);
                        items[position] = kv.Value;
                    }
                }
                adapter.FinishUpdate(this);
            }
            PostPopulate();
        }

        private void PostPopulate()
        {
            if (!populatePosted)
            {
                populatePosted = true;
                Looper.MainLooper.Post(() =>
                {
                    populatePosted = false;
                    if (IsAttached)
                    {
                        Populate();
                    }
                });
            }
        }

        /// <summary>In a window's content frame: a pager left in a view that went is never laid out.</summary>
        private bool IsAttached
        {
            get
            {
                Android.Views.View root = this;
                while (root.Parent is Android.Views.View parent)
                {
                    root = parent;
                }
                return root.Id == 0x01020002;
            }
        }

        /// <summary>Makes the pages in reach now and drops the others (stand-in of a layout pass).</summary>
        private void Populate()
        {
            if (adapter == null)
            {
                return;
            }
            var count = adapter.Count;
            var wasPopulated = populated;
            populated = true;
            var selectedChanged = current >= count && count > 0;
            current = Math.Min(current, Math.Max(0, count - 1));
            var from = Math.Max(0, current - offscreenLimit);
            var to = Math.Min(count - 1, current + offscreenLimit);
            // The library's pager calls StartUpdate on its adapter before it instantiates or
            // destroys pages. This stub never does, here or when the adapter is replaced, so
            // adapters see only the later calls.
            DestroyWhere(p => p < from || p > to);
            if (count > 0)
            {
                var order = new List<int> { current };
                for (int d = 1; d <= offscreenLimit; d++)
                {
                    order.Add(current - d);
                    order.Add(current + d);
                }
                foreach (var position in order.Where(p => p >= from && p <= to && !items.ContainsKey(p)))
                {
                    items[position] = adapter.InstantiateItem(this, position);
                }
                adapter.SetPrimaryItem(this, current, items[current]);
            }
            adapter.FinishUpdate(this);
            Populated?.Invoke(this, EventArgs.Empty);
            if (count > 0 && (!wasPopulated || selectedChanged))
            {
                // Raised on the first populate as well. The library's pager gives no page-selected
                // callback for the page it shows when the adapter is first laid out.
                PageSelected?.Invoke(this, new PageSelectedEventArgs(current));
            }
        }

        public override IEnumerable<Android.Views.View> ScreenChildren =>
            adapter != null && items.TryGetValue(current, out var page) ? Children.Where(c => adapter.IsViewFromObject(c, page)).Take(1) : Enumerable.Empty<Android.Views.View>();

        public override string Describe() => adapter == null ? "(no adapter)" : "page " + (current + 1) + "/" + adapter.Count;

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.ActionMasked == MotionEventActions.Down)
            {
                downX = ev.GetX();
                downY = ev.GetY();
                dragging = false;
            }
            else if (ev.ActionMasked == MotionEventActions.Move)
            {
                var dx = Math.Abs(ev.GetX() - downX);
                dragging = dx > MotionEvent.TouchSlop && dx > Math.Abs(ev.GetY() - downY);
            }
            return ev.ActionMasked == MotionEventActions.Move && dragging;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (adapter == null || adapter.Count == 0)
            {
                return false;
            }
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    downX = e.GetX();
                    downY = e.GetY();
                    dragging = false;
                    break;
                case MotionEventActions.Move:
                    dragging |= Math.Abs(e.GetX() - downX) > MotionEvent.TouchSlop;
                    break;
                case MotionEventActions.Up:
                    var distance = e.GetX() - downX;
                    // Only distance counts here, more than a quarter of the width turns one page.
                    // The library's pager also weighs the fling velocity when choosing the target
                    // page.
                    if (dragging && Math.Abs(distance) > Width / 4f)
                    {
                        CurrentItem = current + (distance < 0 ? 1 : -1);
                    }
                    dragging = false;
                    break;
                default:
                    dragging = false;
                    break;
            }
            return true;
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }
}
