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
        Mask = 255,
    }

    public class KeyEvent : Java.Lang.Object
    {
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Left = 3,
        Right = 5,
        Top = 48,
        Bottom = 80,
        CenterVertical = 16,
        CenterHorizontal = 1,
        Center = 17,
        Start = 8388611,
        End = 8388613,
    }

    [Flags]
    public enum MetaKeyStates
    {
        None = 0,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        /// <summary>Movement in pixels under which a touch still counts as a tap.</summary>
        public const float TouchSlop = 24f;

        private readonly float x, y;

        private MotionEvent(long downTime, long eventTime, MotionEventActions action, float x, float y)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            this.x = x;
            this.y = y;
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
        {
            return new MotionEvent(downTime, eventTime, action, x, y);
        }

        public static MotionEvent Obtain(MotionEvent other) => new MotionEvent(other.DownTime, other.EventTime, other.Action, other.x, other.y);

        public MotionEventActions Action { get; private set; }
        public MotionEventActions ActionMasked => Action;
        public long DownTime { get; }
        public long EventTime { get; }
        public float RawX => x;
        public float RawY => y;
        public int PointerCount => 1;

        public float GetX() => x;
        public float GetY() => y;
        public float GetX(int pointerIndex) => x;
        public float GetY(int pointerIndex) => y;

        internal MotionEvent WithAction(MotionEventActions action) => new MotionEvent(DownTime, EventTime, action, x, y);

        public void Recycle()
        {
        }

        public override string ToString() => $"MotionEvent {Action} ({x},{y}) t={EventTime}";
    }

    public class GestureDetector : Java.Lang.Object
    {
        private const float MinFlingVelocity = 150f;
        private readonly IOnGestureListener listener;
        private MotionEvent down;
        private MotionEvent last;
        private bool moved;

        public GestureDetector(Context context, IOnGestureListener listener)
        {
            this.listener = listener;
        }

        public GestureDetector(IOnGestureListener listener) : this(null, listener)
        {
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            if (listener == null || e == null)
            {
                return false;
            }
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    down = MotionEvent.Obtain(e);
                    last = down;
                    moved = false;
                    return listener.OnDown(e);
                case MotionEventActions.Move:
                    if (down == null)
                    {
                        return false;
                    }
                    var dx = last.GetX() - e.GetX();
                    var dy = last.GetY() - e.GetY();
                    if (Math.Abs(e.GetX() - down.GetX()) > MotionEvent.TouchSlop || Math.Abs(e.GetY() - down.GetY()) > MotionEvent.TouchSlop)
                    {
                        moved = true;
                    }
                    last = MotionEvent.Obtain(e);
                    return moved && listener.OnScroll(down, e, dx, dy);
                case MotionEventActions.Up:
                    if (down == null)
                    {
                        return false;
                    }
                    bool result;
                    if (!moved)
                    {
                        result = listener.OnSingleTapUp(e);
                    }
                    else
                    {
                        var seconds = Math.Max(1, e.EventTime - down.EventTime) / 1000f;
                        var vx = (e.GetX() - down.GetX()) / seconds;
                        var vy = (e.GetY() - down.GetY()) / seconds;
                        result = (Math.Abs(vx) > MinFlingVelocity || Math.Abs(vy) > MinFlingVelocity) && listener.OnFling(down, e, vx, vy);
                    }
                    down = null;
                    return result;
                default:
                    down = null;
                    return false;
            }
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

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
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

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            IsKeyboardShown = true;
            return true;
        }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsKeyboardShown = !IsKeyboardShown;

        public bool IsActive => true;
    }
}
