// Stand-in for Android.Support.V7.Widget (Xamarin.Android.Support.v7.RecyclerView, AppCompat):
// RecyclerView with its layout managers, and SearchView. A RecyclerView's items are its children
// (MvxRecyclerView makes them), listed by the screen as #1, #2 ...; the device taps item N through
// IItemList.
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup, IItemList
    {
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool HasFixedSize { get; set; }

        /// <summary>
        /// The argument is dropped in this stub. The library keeps the layout manager and measures
        /// and places the items with it.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout)
        {
        }

        public int ItemCount => ChildCount;

        public Android.Views.View GetItemView(int index) => GetChildAt(index);

        public void TapItem(int index) => Android.App.AndroidHost.Touch(GetChildAt(index));

        public override string Describe() => ChildCount == 0 ? "(no items)" : ChildCount == 1 ? "1 item" : ChildCount + " items";

        public abstract class LayoutManager : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        /// <summary>
        /// reverseLayout is ignored here, so items never run in reverse as they can in the library.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
        }

        public int Orientation { get; }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context, Vertical, false)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; }
    }

    /// <summary>A search box: the device types into it (Query, QueryTextChange) and submits (QueryTextSubmit).</summary>
    public class SearchView : LinearLayout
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

        /// <summary>The text in the box; setting it is SetQuery(value, false) (a binding's way in).</summary>
        public string Query
        {
            get => query;
            set => SetQuery(value, false);
        }

        public int InputType { get; set; }

        public void SetQuery(string text, bool submit)
        {
            text = text ?? string.Empty;
            if (text != query)
            {
                query = text;
                QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(text));
            }
            if (submit)
            {
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(query));
            }
        }

        public override string ShownText => query;

        public override string Describe() => query.Length > 0 ? Android.App.ScreenText.Quote(query) : "(empty)";

        public override bool AlwaysListed => true;

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(string newText)
            {
                NewText = newText;
            }

            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(string query)
            {
                Query = query;
            }

            public string Query { get; }
        }
    }
}
