// Stand-in for Android.Support.V4.View.ViewPager and PagerAdapter (Xamarin.Android.Support.Core.UI).
// The pager instantiates the current page and OffscreenPageLimit pages on each side through its
// adapter (StartUpdate, InstantiateItem, DestroyItem, SetPrimaryItem, FinishUpdate, as a phone's),
// on the looper after its adapter is set or changes, at once when CurrentItem changes. The screen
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

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method instantiateItem was not overridden");

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new NotSupportedException("Required method destroyItem was not overridden");

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();

        public virtual float GetPageWidth(int position) => 1f;

        public virtual IParcelable SaveState() => null;

        public virtual void RestoreState(IParcelable state, Java.Lang.ClassLoader loader)
        {
        }

        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public class ViewPager : ViewGroup
    {
        private readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object>();
        private readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        private PagerAdapter adapter;
        private int current;
        private int offscreenLimit = 1;
        private bool populated, populatePosted;
        private float downX, downY;
        private bool dragging;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewPager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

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
                    adapter.StartUpdate(this);
                    foreach (var kv in items.ToList())
                    {
                        adapter.DestroyItem(this, kv.Key, kv.Value);
                    }
                    adapter.FinishUpdate(this);
                    items.Clear();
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
            set => SetCurrentItem(value, true);
        }

        public int OffscreenPageLimit
        {
            get => offscreenLimit;
            set => offscreenLimit = Math.Max(1, value);
        }

        public int PageMargin { get; set; }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0)
            {
                return;
            }
            item = Math.Max(0, Math.Min(adapter.Count - 1, item));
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
                RaisePageSelected(item);
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => listeners.Remove(listener);
        public void ClearOnPageChangeListeners() => listeners.Clear();
        public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer) { }

        private void RaisePageSelected(int position)
        {
            foreach (var l in listeners.ToArray())
            {
                l.OnPageScrolled(position, 0f, 0);
                l.OnPageSelected(position);
                l.OnPageScrollStateChanged(0);
            }
            PageScrolled?.Invoke(this, new PageScrolledEventArgs(position, 0f, 0));
            PageSelected?.Invoke(this, new PageSelectedEventArgs(position));
            PageScrollStateChanged?.Invoke(this, new PageScrollStateChangedEventArgs(0));
        }

        private void OnDataSetChanged(object sender, EventArgs e)
        {
            if (populated)
            {
                // Pages whose position is now "none" go; the rest stay where they are.
                adapter.StartUpdate(this);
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
            if (populatePosted)
            {
                return;
            }
            populatePosted = true;
            Looper.MainLooper.Post(() =>
            {
                populatePosted = false;
                Populate();
            });
        }

        /// <summary>Makes the pages in reach now and drops the others (stand-in of a layout pass).</summary>
        public void Populate()
        {
            if (adapter == null)
            {
                return;
            }
            var count = adapter.Count;
            var wasPopulated = populated;
            populated = true;
            adapter.StartUpdate(this);
            if (count == 0)
            {
                foreach (var kv in items.ToList())
                {
                    adapter.DestroyItem(this, kv.Key, kv.Value);
                }
                items.Clear();
                adapter.FinishUpdate(this);
                Populated?.Invoke(this, EventArgs.Empty);
                return;
            }
            var selectedChanged = false;
            if (current >= count)
            {
                current = count - 1;
                selectedChanged = true;
            }
            var from = Math.Max(0, current - offscreenLimit);
            var to = Math.Min(count - 1, current + offscreenLimit);
            foreach (var kv in items.ToList())
            {
                if (kv.Key < from || kv.Key > to)
                {
                    items.Remove(kv.Key);
                    adapter.DestroyItem(this, kv.Key, kv.Value);
                }
            }
            var order = new List<int> { current };
            for (int d = 1; d <= offscreenLimit; d++)
            {
                order.Add(current - d);
                order.Add(current + d);
            }
            foreach (var position in order.Where(p => p >= from && p <= to))
            {
                if (!items.ContainsKey(position))
                {
                    items[position] = adapter.InstantiateItem(this, position);
                }
            }
            adapter.SetPrimaryItem(this, current, items[current]);
            adapter.FinishUpdate(this);
            Populated?.Invoke(this, EventArgs.Empty);
            if (!wasPopulated || selectedChanged)
            {
                RaisePageSelected(current);
            }
        }

        /// <summary>The view of a page made now, or null (stand-in only).</summary>
        public Android.Views.View GetPageView(int position)
        {
            if (adapter == null || !items.TryGetValue(position, out var obj))
            {
                return null;
            }
            return Children.FirstOrDefault(c => adapter.IsViewFromObject(c, obj));
        }

        public override IEnumerable<Android.Views.View> ScreenChildren
        {
            get
            {
                var page = GetPageView(current);
                return page == null ? Enumerable.Empty<Android.Views.View>() : new[] { page };
            }
        }

        public override string Describe() => adapter == null ? "(no adapter)" : "page " + (current + 1) + "/" + adapter.Count;

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    downX = ev.GetX();
                    downY = ev.GetY();
                    dragging = false;
                    return false;
                case MotionEventActions.Move:
                    var dx = Math.Abs(ev.GetX() - downX);
                    if (dx > MotionEvent.TouchSlop && dx > Math.Abs(ev.GetY() - downY))
                    {
                        dragging = true;
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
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
                    return true;
                case MotionEventActions.Move:
                    if (Math.Abs(e.GetX() - downX) > MotionEvent.TouchSlop)
                    {
                        dragging = true;
                    }
                    return true;
                case MotionEventActions.Up:
                    var distance = e.GetX() - downX;
                    if (dragging && Math.Abs(distance) > Width / 4f)
                    {
                        SetCurrentItem(current + (distance < 0 ? 1 : -1), true);
                    }
                    dragging = false;
                    return true;
                default:
                    dragging = false;
                    return true;
            }
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public class SimpleOnPageChangeListener : Java.Lang.Object, IOnPageChangeListener
        {
            public virtual void OnPageScrollStateChanged(int state) { }
            public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
            public virtual void OnPageSelected(int position) { }
        }

        public interface IPageTransformer
        {
            void TransformPage(Android.Views.View page, float position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }

        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels)
            {
                Position = position;
                PositionOffset = positionOffset;
                PositionOffsetPixels = positionOffsetPixels;
            }

            public int Position { get; }
            public float PositionOffset { get; }
            public int PositionOffsetPixels { get; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state)
            {
                State = state;
            }

            public int State { get; }
        }
    }
}

namespace Android.OS
{
    public interface IParcelable
    {
    }
}

namespace Java.Lang
{
    public class ClassLoader : Object
    {
    }
}
