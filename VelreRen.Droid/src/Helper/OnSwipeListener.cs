/*
 * Contract for receiving left and right swipe notifications.
 */
namespace VelreRen.Droid.Helper
{
    public interface OnSwipeListener
    {
        void OnSwipeLeft();

        void OnSwipeRight();
    }
}
