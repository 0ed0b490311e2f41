/*
 * Defines a ViewPager whose swipe paging can be switched off. When scrollEnabled is false, both
 * touch callbacks return false without reaching the base pager. Swipes are then neither
 * intercepted from children nor handled, and only touch handling is gated.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace VelreRen.Droid.Utils
{
  public  class CustomViewPager : ViewPager
    {
        private bool scrollEnabled;
        public CustomViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Paging starts enabled.
            scrollEnabled = true;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // The && short-circuits, so with paging disabled the base handler never sees the
            // event.
            return scrollEnabled && base.OnTouchEvent(e);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return scrollEnabled && base.OnInterceptTouchEvent(ev);
        }

        public void setPagingEnabled(bool enabled)
        {
            scrollEnabled = enabled;
        }
    }
}
