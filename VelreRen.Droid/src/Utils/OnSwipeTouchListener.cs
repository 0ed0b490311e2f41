/*
 * Turns horizontal fling gestures on a view into OnSwipeLeft or OnSwipeRight calls on an
 * OnSwipeListener. OnTouch forwards every event to a GestureDetector built with a private
 * GestureListener. That listener claims the initial down event so the detector keeps tracking the
 * gesture. It then checks each fling against distance and speed thresholds.
 */
using Android.Content;
using Android.Views;
using AppHelper;
using VelreRen.Droid.Helper;
using System;

namespace VelreRen.Droid.Utils
{
    public class OnSwipeTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        Context context;
        OnSwipeListener onSwipeListener;
        GestureDetector _gestureDetector;

        public OnSwipeTouchListener(Context context, OnSwipeListener onSwipeListener)
        {
            this.context = context;
            _gestureDetector = new GestureDetector(context, new GestureListener(onSwipeListener));
            this.onSwipeListener = onSwipeListener;
        }

        public OnSwipeTouchListener(OnSwipeListener onSwipeListener)
        {
            _gestureDetector = new GestureDetector(context, new GestureListener(onSwipeListener));
            this.onSwipeListener = onSwipeListener;
        }

        public OnSwipeTouchListener()
        {
            _gestureDetector = new GestureDetector(context, new GestureListener(onSwipeListener));

        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // The detector's return value becomes the touch result, so the view consumes the
            // events the listener accepts.
            return _gestureDetector.OnTouchEvent(e);
        }

        private class GestureListener : Java.Lang.Object, GestureDetector.IOnGestureListener
        {
            private int SWIPE_VELOCITY_THRESHOLD = 100;
            OnSwipeListener onSwipeListener;
            public GestureListener()
            {
            }

            public GestureListener(OnSwipeListener onSwipeListener)
            {
                this.onSwipeListener = onSwipeListener;
            }

            public bool OnDown(MotionEvent e)
            {
                // Returning true on down is required; otherwise the detector stops tracking and
                // OnFling is never reached.
                return true;
            }

            public void OnLongPress(MotionEvent e)
            {

            }

            public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                return false;
            }

            public void OnShowPress(MotionEvent e)
            {

            }

            public bool OnSingleTapUp(MotionEvent e)
            {
                return false;
            }

            public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                // Distances are measured from the gesture's first event to the last one.
                float distanceX = e2.GetX() - e1.GetX();
                float distanceY = e2.GetY() - e1.GetY();
                // A swipe needs more horizontal than vertical travel, over 50 pixels of horizontal
                // travel, and horizontal speed above 100. For example, dx 120, dy 30, vx 400
                // passes, while dx 40 fails on distance.
                if (Math.Abs(distanceX) > Math.Abs(distanceY) && Math.Abs(distanceX) > 50 && Math.Abs(velocityX) > SWIPE_VELOCITY_THRESHOLD)
                {
                    // A positive distance (end to the right of the start) goes to OnSwipeLeft, and
                    // a negative one to OnSwipeRight.
                    if (distanceX > 0)
                    {
                        onSwipeListener.OnSwipeLeft();
                    }
                    else
                    {
                        onSwipeListener.OnSwipeRight();
                    }
                    return true;
                }
                return false;
            }
        }
    }
}
