// Stand-in for Android.Views.MotionEvent, GestureDetector and Android.Views.InputMethods
// (Mono.Android). The device makes the motion events of a tap or a swipe; GestureDetector turns
// them into OnDown / OnSingleTapUp / OnScroll / OnFling as a phone's does.
using System;
using Android.Content;

namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        /// <summary>Movement in pixels under which a touch still counts as a tap.</summary>
        public const float TouchSlop = 24f;

        private readonly float x, y;

        internal MotionEvent(long eventTime, MotionEventActions action, float x, float y)
        {
            EventTime = eventTime;
            ActionMasked = action;
            this.x = x;
            this.y = y;
        }

        public MotionEventActions ActionMasked { get; }
        public long EventTime { get; }

        public float GetX() => x;
        public float GetY() => y;

        public override string ToString() => $"MotionEvent {ActionMasked} ({x},{y}) t={EventTime}";
    }

    public class GestureDetector : Java.Lang.Object
    {
        private const float MinFlingVelocity = 150f;
        private readonly IOnGestureListener listener;
        private MotionEvent down, last;
        private bool moved;

        public GestureDetector(Context context, IOnGestureListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// Unlike Android, this stub never calls OnShowPress or OnLongPress and has no timers, so a
        /// held finger ends only as a tap, a scroll or a fling.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e)
        {
            if (e.ActionMasked == MotionEventActions.Down)
            {
                down = last = e;
                moved = false;
                return listener.OnDown(e);
            }
            if (down == null)
            {
                return false;
            }
            if (e.ActionMasked == MotionEventActions.Move)
            {
                var (dx, dy) = (last.GetX() - e.GetX(), last.GetY() - e.GetY());
                moved |= Math.Abs(e.GetX() - down.GetX()) > MotionEvent.TouchSlop || Math.Abs(e.GetY() - down.GetY()) > MotionEvent.TouchSlop;
                last = e;
                return moved && listener.OnScroll(down, e, dx, dy);
            }
            var start = down;
            down = null;
            if (e.ActionMasked != MotionEventActions.Up)
            {
                return false;
            }
            if (!moved)
            {
                return listener.OnSingleTapUp(e);
            }
            // The fling velocity is the average over the whole gesture in pixels per second,
            // whereas Android measures recent movement with a VelocityTracker.
            var seconds = Math.Max(1, e.EventTime - start.EventTime) / 1000f;
            var vx = (e.GetX() - start.GetX()) / seconds;
            var vy = (e.GetY() - start.GetY()) / seconds;
            return (Math.Abs(vx) > MinFlingVelocity || Math.Abs(vy) > MinFlingVelocity) && listener.OnFling(start, e, vx, vy);
        }

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
    }

    /// <summary>Keeps whether the soft keyboard is shown; nothing else.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsKeyboardShown { get; private set; }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            IsKeyboardShown = false;
            return true;
        }
    }
}
