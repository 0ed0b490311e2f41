// Stand-in only: IItemList is how the device taps "item N" of a list (RecyclerView, MvxSpinner).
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
