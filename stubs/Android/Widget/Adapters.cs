// Stand-in for Android.Widget's adapters and adapter views (Mono.Android): BaseAdapter,
// AdapterView, ListView and Spinner. An adapter view makes a view for every item (a Spinner for
// the selected one) when its adapter is set or says its data changed; nothing is recycled.
// IItemList (stand-in only) is how the device taps "item N" of any list (RecyclerView too).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Views
{
    /// <summary>A list the device can tap items of (stand-in only). Numbers are 0-based here.</summary>
    public interface IItemList
    {
        int ItemCount { get; }

        /// <summary>The view shown for item index, or null.</summary>
        View GetItemView(int index);

        /// <summary>Does what a tap on item index does on a phone.</summary>
        void TapItem(int index);
    }
}

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        int GetItemViewType(int position);
        int ViewTypeCount { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }

        /// <summary>Raised by NotifyDataSetChanged (stand-in of a DataSetObserver).</summary>
        event EventHandler DataSetChanged;
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public event EventHandler DataSetChanged;

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;

        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);

        public virtual void NotifyDataSetInvalidated() => NotifyDataSetChanged();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
            {
                return false;
            }
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        protected void RaiseItemSelected(View view, int position, long id) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));

        protected void RaiseNothingSelected() => NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent)
            {
                Parent = parent;
            }

            public AdapterView Parent { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView, IItemList where T : class, IAdapter
    {
        private T adapter;
        private bool rebuildPosted;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public virtual T Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                {
                    adapter.DataSetChanged -= OnDataSetChanged;
                }
                adapter = value;
                if (adapter != null)
                {
                    adapter.DataSetChanged += OnDataSetChanged;
                }
                Rebuild();
            }
        }

        public int Count => adapter?.Count ?? 0;

        private void OnDataSetChanged(object sender, EventArgs e)
        {
            if (!rebuildPosted)
            {
                rebuildPosted = true;
                Android.OS.Looper.MainLooper.Post(() =>
                {
                    rebuildPosted = false;
                    Rebuild();
                });
            }
        }

        /// <summary>Makes the item views again from the adapter (stand-in only).</summary>
        protected internal abstract void Rebuild();

        public abstract int ItemCount { get; }
        public abstract View GetItemView(int index);
        public abstract void TapItem(int index);
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context)
        {
        }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected internal override void Rebuild()
        {
            RemoveAllViews();
            for (int i = 0; i < Count; i++)
            {
                var view = Adapter.GetView(i, null, this);
                if (view != null)
                {
                    AddView(view);
                }
            }
        }

        public override int ItemCount => ChildCount;
        public override View GetItemView(int index) => GetChildAt(index);

        public override void TapItem(int index)
        {
            var view = GetChildAt(index);
            PerformItemClick(view, index, Adapter?.GetItemId(index) ?? index);
        }

        public void SmoothScrollToPosition(int position)
        {
        }

        public void SetSelection(int position)
        {
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context)
        {
        }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int NumColumns { get; set; } = 1;
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        private int selected = InvalidPosition;

        protected AbsSpinner(Context context) : base(context)
        {
        }

        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int SelectedItemPosition => selected;
        public Java.Lang.Object SelectedItem => selected >= 0 && selected < Count ? Adapter.GetItem(selected) : null;
        public long SelectedItemId => selected >= 0 && selected < Count ? Adapter.GetItemId(selected) : long.MinValue;
        public View SelectedView => GetChildAt(0);

        public void SetSelection(int position) => SetSelection(position, false);

        public void SetSelection(int position, bool animate)
        {
            if (position == selected || position < 0 || position >= Count)
            {
                return;
            }
            selected = position;
            Rebuild();
            RaiseItemSelected(GetChildAt(0), position, Adapter.GetItemId(position));
        }

        protected internal override void Rebuild()
        {
            RemoveAllViews();
            if (Count == 0)
            {
                if (selected != InvalidPosition)
                {
                    selected = InvalidPosition;
                    RaiseNothingSelected();
                }
                return;
            }
            if (selected < 0 || selected >= Count)
            {
                selected = 0;
                var v = Adapter.GetView(0, null, this);
                if (v != null)
                {
                    AddView(v);
                }
                RaiseItemSelected(v, 0, Adapter.GetItemId(0));
                return;
            }
            var view = Adapter.GetView(selected, null, this);
            if (view != null)
            {
                AddView(view);
            }
        }

        public override int ItemCount => Count;

        /// <summary>The open drop-down's view for an item (made on demand).</summary>
        public override View GetItemView(int index) => index == selected ? GetChildAt(0) : Adapter?.GetDropDownView(index, null, this);

        public override void TapItem(int index) => SetSelection(index);

        public override string Describe() => Count + " choices";
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context)
        {
            Clickable = true;
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }

        public string Prompt { get; set; }
    }
}
