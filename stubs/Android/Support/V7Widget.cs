// Stand-in for Android.Support.V7.Widget (Xamarin.Android.Support.v7.RecyclerView, AppCompat,
// CardView): RecyclerView with its Adapter, ViewHolder and layout managers, SearchView, Toolbar,
// CardView and the AppCompat widgets. A RecyclerView makes a view for every item (OnCreateViewHolder
// and OnBindViewHolder for each position) when its adapter is set, and again on the looper after
// the adapter says its data changed; nothing is recycled. Its items are its children, listed by
// the screen as #1, #2 ...; the device taps item N through IItemList.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup, IItemList
    {
        private Adapter adapter;
        private LayoutManager layoutManager;
        private readonly List<ViewHolder> holders = new List<ViewHolder>();
        private readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        private bool rebuildPosted;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
        {
        }

        protected RecyclerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool HasFixedSize { get; set; }
        public bool NestedScrollingEnabled { get; set; } = true;

        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;

        public LayoutManager GetLayoutManager() => layoutManager;

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
            if (layout != null)
            {
                layout.RecyclerView = this;
            }
        }

        public Adapter GetAdapter() => adapter;

        public virtual void SetAdapter(Adapter newAdapter)
        {
            if (adapter != null)
            {
                adapter.Changed -= OnAdapterChanged;
                adapter.OnDetachedFromRecyclerView(this);
            }
            adapter = newAdapter;
            if (adapter != null)
            {
                adapter.Changed += OnAdapterChanged;
                adapter.OnAttachedToRecyclerView(this);
            }
            Rebuild();
        }

        public void SwapAdapter(Adapter newAdapter, bool removeAndRecycleExistingViews) => SetAdapter(newAdapter);

        public void AddItemDecoration(ItemDecoration decor) => decorations.Add(decor);
        public void RemoveItemDecoration(ItemDecoration decor) => decorations.Remove(decor);
        public void AddOnScrollListener(OnScrollListener listener) { }
        public void ClearOnScrollListeners() { }
        public void ScrollToPosition(int position) { }
        public void SmoothScrollToPosition(int position) { }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => holders.FirstOrDefault(h => h.AdapterPosition == position);

        public int GetChildAdapterPosition(Android.Views.View child) => holders.FirstOrDefault(h => h.ItemView == child)?.AdapterPosition ?? NoPosition;

        public const int NoPosition = -1;

        private void OnAdapterChanged(object sender, EventArgs e)
        {
            if (rebuildPosted)
            {
                return;
            }
            rebuildPosted = true;
            Looper.MainLooper.Post(() =>
            {
                rebuildPosted = false;
                Rebuild();
            });
        }

        /// <summary>Makes the item views again from the adapter, now (stand-in only).</summary>
        public void Rebuild()
        {
            foreach (var h in holders)
            {
                adapter?.OnViewRecycled(h);
            }
            holders.Clear();
            RemoveAllViews();
            if (adapter == null)
            {
                return;
            }
            var count = adapter.ItemCount;
            for (int i = 0; i < count; i++)
            {
                var type = adapter.GetItemViewType(i);
                var holder = adapter.OnCreateViewHolder(this, type);
                if (holder == null)
                {
                    throw new Java.Lang.IllegalStateException("OnCreateViewHolder returned null for position " + i);
                }
                holder.AdapterPosition = i;
                holder.ItemViewType = type;
                holder.ItemId = adapter.GetItemId(i);
                holder.OwnerRecyclerView = this;
                adapter.OnBindViewHolder(holder, i, new List<Java.Lang.Object>());
                holders.Add(holder);
                if (holder.ItemView.Parent is ViewGroup old)
                {
                    old.RemoveView(holder.ItemView);
                }
                AddView(holder.ItemView);
                adapter.OnViewAttachedToWindow(holder);
            }
        }

        /// <summary>The items shown: the RecyclerView's children (stand-in only).</summary>
        public int ItemCount => ChildCount;

        public Android.Views.View GetItemView(int index) => GetChildAt(index);

        public void TapItem(int index)
        {
            var view = GetItemView(index) ?? throw new ArgumentOutOfRangeException(nameof(index), "The list has " + ChildCount + " items");
            Android.App.AndroidHost.Touch(view);
        }

        public override string Describe() => ChildCount == 0 ? "(no items)" : ChildCount == 1 ? "1 item" : ChildCount + " items";

        public abstract class Adapter : Java.Lang.Object
        {
            internal event EventHandler Changed;

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            {
            }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);

            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => NoId;
            public bool HasStableIds { get; set; }
            public virtual void OnViewRecycled(ViewHolder holder) { }
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }
            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }

            public const long NoId = -1;

            public void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);
            public void NotifyItemChanged(int position) => NotifyDataSetChanged();
            public void NotifyItemChanged(int position, Java.Lang.Object payload) => NotifyDataSetChanged();
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => NotifyDataSetChanged();
            public void NotifyItemInserted(int position) => NotifyDataSetChanged();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => NotifyDataSetChanged();
            public void NotifyItemRemoved(int position) => NotifyDataSetChanged();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => NotifyDataSetChanged();
            public void NotifyItemMoved(int fromPosition, int toPosition) => NotifyDataSetChanged();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(Android.Views.View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            public Android.Views.View ItemView { get; }
            public int AdapterPosition { get; internal set; } = NoPosition;
            public int LayoutPosition => AdapterPosition;
            public int Position => AdapterPosition;
            public long ItemId { get; internal set; } = Adapter.NoId;
            public int ItemViewType { get; internal set; }
            public bool IsRecyclable { get; set; } = true;
            internal RecyclerView OwnerRecyclerView { get; set; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            public RecyclerView RecyclerView { get; internal set; }
            public int ItemCount => RecyclerView?.ItemCount ?? 0;
            public virtual bool CanScrollHorizontally() => false;
            public virtual bool CanScrollVertically() => true;
            public virtual void ScrollToPosition(int position) { }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
        public bool StackFromEnd { get; set; }

        public override bool CanScrollHorizontally() => Orientation == Horizontal;
        public override bool CanScrollVertically() => Orientation == Vertical;
        public int FindFirstVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : 0;
        public int FindLastVisibleItemPosition() => ItemCount - 1;
        public int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();
        public int FindLastCompletelyVisibleItemPosition() => FindLastVisibleItemPosition();
        public void ScrollToPositionWithOffset(int position, int offset) { }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context, Vertical, false)
        {
            SpanCount = spanCount;
        }

        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public DividerItemDecoration(Context context, int orientation)
        {
        }
    }

    public class LinearSnapHelper : Java.Lang.Object
    {
        public void AttachToRecyclerView(RecyclerView recyclerView) { }
    }

    public class PagerSnapHelper : LinearSnapHelper
    {
    }

    /// <summary>A search box: the device types into it (Query, QueryTextChange) and submits (QueryTextSubmit).</summary>
    public class SearchView : LinearLayoutCompat
    {
        private string query = string.Empty;

        public SearchView(Context context) : base(context)
        {
        }

        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        public event EventHandler Close;

        /// <summary>The text in the box; setting it is SetQuery(value, false) (a binding's way in).</summary>
        public string Query
        {
            get => query;
            set => SetQuery(value, false);
        }
        public Java.Lang.ICharSequence QueryFormatted => new Java.Lang.String(query);
        public string QueryHint { get; set; }
        public int InputType { get; set; }
        public int ImeOptions { get; set; }
        public bool Iconified { get; set; } = true;
        public bool IconifiedByDefault { get; set; } = true;
        public bool SubmitButtonEnabled { get; set; }
        public int MaxWidth { get; set; }

        public void SetIconifiedByDefault(bool iconified) => IconifiedByDefault = iconified;
        public void SetQueryHint(string hint) => QueryHint = hint;
        public void SetOnQueryTextListener(IOnQueryTextListener listener)
        {
            QueryTextChange += (s, e) => e.Handled = listener.OnQueryTextChange(e.NewText);
            QueryTextSubmit += (s, e) => e.Handled = listener.OnQueryTextSubmit(e.Query);
        }

        public void SetQuery(string text, bool submit)
        {
            text = text ?? string.Empty;
            if (text != query)
            {
                query = text;
                QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, text));
            }
            if (submit)
            {
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, query));
            }
        }

        public void SetQuery(Java.Lang.ICharSequence text, bool submit) => SetQuery(text?.ToString(), submit);

        public new void ClearFocus() => base.ClearFocus();

        protected internal override void ApplyLayoutAttributes(IAttributeSet attrs, LayoutContext layout)
        {
            base.ApplyLayoutAttributes(attrs, layout);
            if (attrs.Values.TryGetValue("queryHint", out var hint))
            {
                QueryHint = layout.Text(hint);
            }
            if (attrs.Values.TryGetValue("iconifiedByDefault", out var icon))
            {
                IconifiedByDefault = layout.Bool(icon);
            }
        }

        public override string ShownText => query;

        public override string Describe() => string.IsNullOrEmpty(query)
            ? (QueryHint != null ? "hint=" + Android.App.ScreenText.Quote(QueryHint) : "(empty)")
            : Android.App.ScreenText.Quote(query);

        public override bool AlwaysListed => true;

        public interface IOnQueryTextListener
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query)
            {
                Handled = handled;
                Query = query;
            }

            public bool Handled { get; set; }
            public string Query { get; }
        }
    }

    public class LinearLayoutCompat : LinearLayout
    {
        public LinearLayoutCompat(Context context) : base(context)
        {
        }

        public LinearLayoutCompat(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Title { get; set; }
        public string Subtitle { get; set; }
        public Menu Menu { get; } = new Menu();

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public void SetNavigationIcon(int resId) { }
        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);

        protected internal override void ApplyLayoutAttributes(IAttributeSet attrs, LayoutContext layout)
        {
            base.ApplyLayoutAttributes(attrs, layout);
            if (attrs.Values.TryGetValue("title", out var t))
            {
                Title = layout.Text(t);
            }
        }

        public override string Describe() => Title != null ? Android.App.ScreenText.Quote(Title) : null;

        public class NavigationClickEventArgs : EventArgs
        {
        }
    }

    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context)
        {
        }

        public CardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public float Radius { get; set; }
        public float CardElevation { get; set; }

        public void SetCardBackgroundColor(Android.Graphics.Color color) => SetBackgroundColor(color);
    }

    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context)
        {
        }

        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context)
        {
        }

        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context)
        {
        }

        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context)
        {
        }

        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context)
        {
        }

        public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context)
        {
        }

        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
