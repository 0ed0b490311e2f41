// Stand-in for MvvmCross 6's bound Android views (MvxRecyclerView, MvxSpinner): each item of
// ItemsSource gets a view inflated from the item template and bound to that item; ItemClick runs
// with the tapped item.
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    public interface IMvxItemTemplateHolder
    {
        int ItemTemplateId { get; set; }
    }

    /// <summary>
    /// Keeps one child view per item and rebuilds them when the collection changes.
    /// </summary>
    public static class MvxItemViews
    {
        public static void Observe(IEnumerable oldSource, IEnumerable newSource, NotifyCollectionChangedEventHandler handler)
        {
            if (oldSource is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= handler;
            if (newSource is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += handler;
        }

        public static void Rebuild(ViewGroup list, IEnumerable items, int templateId, System.Action<View, object> itemCreated)
        {
            list.RemoveAllViews();
            if (items == null)
                return;
            foreach (var item in items)
            {
                View itemView;
                if (templateId != 0)
                {
                    itemView = new MvxBindingContext { DataContext = item }.Inflate(templateId, list);
                }
                else
                {
                    itemView = new TextView(list.Context) { Text = item?.ToString() };
                }
                var current = item;
                itemCreated(itemView, current);
                list.AddView(itemView);
            }
        }
    }

    /// <summary>
    /// This stub lays out every item as a child view at once and selects an item when it is tapped.
    /// The real MvxSpinner is an Android Spinner that shows only the selected item and offers the
    /// rest in a drop-down.
    /// </summary>
    public class MvxSpinner : LinearLayout, IMvxItemTemplateHolder, IItemList
    {
        IEnumerable itemsSource;
        object selectedItem;

        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int ItemTemplateId { get; set; }

        public event System.EventHandler ItemSelected;

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                MvxItemViews.Observe(itemsSource, value, OnCollectionChanged);
                itemsSource = value;
                Refresh();
            }
        }

        /// <summary>
        /// The chosen item; its view is the one marked selected.
        /// </summary>
        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                Refresh();
            }
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        public int ItemCount => ChildCount;
        public View GetItemView(int index) => GetChildAt(index);
        public void TapItem(int index) => GetChildAt(index).PerformClick();
        public override string Describe() => selectedItem == null ? null : global::Android.App.ScreenText.Quote(selectedItem.ToString());

        void Refresh()
        {
            MvxItemViews.Rebuild(this, itemsSource, ItemTemplateId, (view, item) =>
            {
                view.Selected = Equals(item, selectedItem);
                view.Click += (sender, e) =>
                {
                    SelectedItem = item;
                    ItemSelected?.Invoke(this, System.EventArgs.Empty);
                };
            });
        }
    }
}

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    using MvvmCross.Platforms.Android.Binding.Views;

    public class MvxRecyclerView : global::Android.Support.V7.Widget.RecyclerView, IMvxItemTemplateHolder
    {
        IEnumerable itemsSource;

        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int ItemTemplateId { get; set; }

        public ICommand ItemClick { get; set; }

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                MvxItemViews.Observe(itemsSource, value, OnCollectionChanged);
                itemsSource = value;
                Refresh();
            }
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        /// <summary>
        /// The real MvxRecyclerView binds items through an adapter and reuses their views. This
        /// stub inflates a direct child for every item and throws all of them away and rebuilds
        /// them on each collection change.
        /// </summary>
        void Refresh()
        {
            MvxItemViews.Rebuild(this, itemsSource, ItemTemplateId, (view, item) =>
            {
                view.Click += (sender, e) =>
                {
                    if (ItemClick != null && ItemClick.CanExecute(item))
                        ItemClick.Execute(item);
                };
            });
        }
    }
}
