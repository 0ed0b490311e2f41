// Stand-in for Android.Views.View (Mono.Android). A view holds its state (id, visibility, enabled,
// clickable, tag, background, translation, layout parameters) and raises Click and Touch from the
// device's gestures; nothing is drawn. For the screen (AndroidHost.DescribeScreen) a view tells
// what it shows through the virtual Describe() and ScreenChildren (stand-in only), which
// subclasses such as TextView, ImageView, WebView, RecyclerView and ViewPager override.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum ScrollbarStyles
    {
        InsideOverlay = 0,
        InsideInset = 16777216,
        OutsideOverlay = 33554432,
        OutsideInset = 50331648,
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class View : Java.Lang.Object
    {
        private ViewStates visibility = ViewStates.Visible;
        private EventHandler click;
        private IOnClickListener clickListener;
        private EventHandler<TouchEventArgs> touch;
        private IOnTouchListener touchListener;
        private bool pressed;
        private float pressX, pressY;
        private int? width, height;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            Attributes = attrs;
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs)
        {
        }

        protected View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this(Android.App.AndroidHost.Application)
        {
        }

        public Context Context { get; }
        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.App.AndroidHost.AppResources;

        /// <summary>The attributes from the layout file this view was inflated from (stand-in only).</summary>
        public IAttributeSet Attributes { get; internal set; }

        public int Id { get; set; } = NoId;
        public const int NoId = -1;

        public virtual ViewStates Visibility
        {
            get => visibility;
            set => visibility = value;
        }

        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public virtual bool Selected { get; set; }
        public bool Activated { get; set; }
        public object Tag { get; set; }
        public string ContentDescription { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float Alpha { get; set; } = 1f;
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float Rotation { get; set; }
        public float Elevation { get; set; }
        public bool SaveFromParentEnabled { get; set; } = true;
        public bool SaveEnabled { get; set; } = true;
        public bool ScrollbarFadingEnabled { get; set; } = true;
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public int LayoutDirection { get; set; }
        public Android.OS.IBinder WindowToken { get; } = new Android.OS.Binder();
        public bool IsFocused { get; private set; }
        public bool HasFocus => IsFocused;

        /// <summary>Private Java fields set by reflection (Java.Lang.Reflect.Field); stand-in only.</summary>
        internal Dictionary<string, object> JavaFields { get; } = new Dictionary<string, object>();

        /// <summary>Width in pixels: the layout width, match_parent taking the parent's (screen 1080).</summary>
        public int Width => width ?? Measure(LayoutParameters?.Width, p => p.Width, Android.App.AndroidHost.ScreenWidth);

        /// <summary>Height in pixels: the layout height, match_parent taking the parent's (screen 1920).</summary>
        public int Height => height ?? Measure(LayoutParameters?.Height, p => p.Height, Android.App.AndroidHost.ScreenHeight);

        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;

        /// <summary>Gives the view a size of its own (stand-in only).</summary>
        public void SetSize(int? widthPixels, int? heightPixels)
        {
            width = widthPixels;
            height = heightPixels;
        }

        private int Measure(int? spec, Func<View, int> parentSize, int screen)
        {
            if (spec == null || spec == ViewGroup.LayoutParams.MatchParent)
            {
                return Parent is View p ? parentSize(p) : screen;
            }
            return spec.Value < 0 ? 0 : spec.Value;
        }

        public View RootView
        {
            get
            {
                View v = this;
                while (v.Parent is View p)
                {
                    v = p;
                }
                return v;
            }
        }

        /// <summary>True when this view and all its ancestors are Visible.</summary>
        public bool IsShown
        {
            get
            {
                for (View v = this; v != null; v = v.Parent as View)
                {
                    if (v.Visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public Drawable Background
        {
            get => background;
            set
            {
                background = value;
                BackgroundFromCode = true;
            }
        }

        private Drawable background;

        /// <summary>True once code (not the layout file) set the background (stand-in only).</summary>
        public bool BackgroundFromCode { get; private set; }

        /// <summary>The id's name in the app's Resource.Id ("content_frame"), or null (stand-in only).</summary>
        public string IdName => Id == NoId ? null : Android.App.AndroidHost.ResourceTable?.EntryOf(Id);

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Android.App.AndroidHost.ResourceTable.GetDrawable(resid);

        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;

        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public void SetPaddingRelative(int start, int top, int end, int bottom)
        {
        }

        public void SetLayerType(LayerType layerType, Paint paint)
        {
        }

        public void Invalidate()
        {
        }

        public void RequestLayout()
        {
        }

        public bool RequestFocus()
        {
            if (RootView is View root)
            {
                foreach (var v in root.SelfAndDescendants())
                {
                    v.IsFocused = false;
                }
            }
            IsFocused = true;
            return true;
        }

        public void ClearFocus() => IsFocused = false;

        public View FindFocus() => SelfAndDescendants().FirstOrDefault(v => v.IsFocused);

        public bool Post(Action action)
        {
            Looper.MainLooper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.MainLooper.PostDelayed(action, TimeSpan.FromMilliseconds(delayMillis));
            return true;
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
        }

        public void ClearAnimation()
        {
        }

        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);

        public View FindViewWithTag(object tag) => SelfAndDescendants().FirstOrDefault(v => Equals(v.Tag, tag));

        protected internal virtual View FindViewTraversal(int id) => id == Id && id != NoId ? this : null;

        /// <summary>This view and everything under it, in tree order (stand-in only).</summary>
        public virtual IEnumerable<View> SelfAndDescendants()
        {
            yield return this;
        }

        #region Clicks and touches

        public event EventHandler Click
        {
            add
            {
                click += value;
                Clickable = true;
            }
            remove => click -= value;
        }

        public event EventHandler<LongClickEventArgs> LongClick;

        public event EventHandler<TouchEventArgs> Touch
        {
            add => touch += value;
            remove => touch -= value;
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetOnClickListener(IOnClickListener listener)
        {
            clickListener = listener;
            if (listener != null)
            {
                Clickable = true;
            }
        }

        public void SetOnTouchListener(IOnTouchListener listener) => touchListener = listener;

        /// <summary>True when a Click handler or listener is set (stand-in only).</summary>
        public bool HasClickHandler => click != null || clickListener != null;

        public virtual bool PerformClick()
        {
            var handled = false;
            if (clickListener != null)
            {
                clickListener.OnClick(this);
                handled = true;
            }
            if (click != null)
            {
                click(this, EventArgs.Empty);
                handled = true;
            }
            return handled;
        }

        public bool CallOnClick() => PerformClick();

        public bool PerformLongClick()
        {
            var e = new LongClickEventArgs(true);
            LongClick?.Invoke(this, e);
            return LongClick != null && e.Handled;
        }

        /// <summary>Touch listeners first, then OnTouchEvent, as on a phone.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Enabled)
            {
                if (touchListener != null && touchListener.OnTouch(this, e))
                {
                    return true;
                }
                if (touch != null)
                {
                    var args = new TouchEventArgs(true, e);
                    touch(this, args);
                    if (args.Handled)
                    {
                        return true;
                    }
                }
            }
            return OnTouchEvent(e);
        }

        /// <summary>A clickable view takes the touch and clicks when the finger lifts where it went down.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Clickable && !LongClickable)
            {
                return false;
            }
            if (!Enabled)
            {
                return true;
            }
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    pressed = true;
                    pressX = e.GetX();
                    pressY = e.GetY();
                    break;
                case MotionEventActions.Move:
                    if (Math.Abs(e.GetX() - pressX) > MotionEvent.TouchSlop || Math.Abs(e.GetY() - pressY) > MotionEvent.TouchSlop)
                    {
                        pressed = false;
                    }
                    break;
                case MotionEventActions.Up:
                    if (pressed)
                    {
                        pressed = false;
                        PerformClick();
                    }
                    break;
                case MotionEventActions.Cancel:
                    pressed = false;
                    break;
            }
            return true;
        }

        internal void RaiseFocusChange(bool hasFocus) => FocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnLongClickListener
        {
            bool OnLongClick(View v);
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        #endregion

        #region Layout attributes and the screen (stand-in only)

        /// <summary>
        /// Applies the attributes of this view's element in a layout file; the inflater calls it
        /// right after creating the view. Subclasses apply their own (text, src, menu ...) after
        /// calling the base.
        /// </summary>
        protected internal virtual void ApplyLayoutAttributes(IAttributeSet attrs, LayoutContext layout)
        {
            Attributes = attrs;
            var a = attrs.Values;
            if (a.TryGetValue("id", out var id))
            {
                Id = layout.IdOf(id);
            }
            if (a.TryGetValue("visibility", out var vis))
            {
                Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            }
            if (a.TryGetValue("enabled", out var enabled))
            {
                Enabled = layout.Bool(enabled);
            }
            if (a.TryGetValue("clickable", out var clickable))
            {
                Clickable = layout.Bool(clickable);
            }
            if (a.TryGetValue("focusable", out var focusable))
            {
                Focusable = layout.Bool(focusable);
            }
            if (a.TryGetValue("contentDescription", out var cd))
            {
                ContentDescription = layout.Text(cd);
            }
            if (a.TryGetValue("tag", out var tag))
            {
                Tag = layout.Text(tag);
            }
            if (a.TryGetValue("alpha", out var alpha) && float.TryParse(alpha, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var al))
            {
                Alpha = al;
            }
            if (a.TryGetValue("translationY", out var ty))
            {
                TranslationY = layout.Dimension(ty);
            }
            if (a.TryGetValue("translationX", out var tx))
            {
                TranslationX = layout.Dimension(tx);
            }
            if (a.TryGetValue("background", out var bg))
            {
                background = layout.Drawable(bg);
            }
            if (a.TryGetValue("layout_width", out var w) | a.TryGetValue("layout_height", out var h))
            {
                LayoutParameters = new ViewGroup.LayoutParams(
                    w == null ? ViewGroup.LayoutParams.WrapContent : (int)layout.Dimension(w),
                    h == null ? ViewGroup.LayoutParams.WrapContent : (int)layout.Dimension(h));
            }
        }

        /// <summary>What the screen shows for this view besides its id and type; null for nothing.</summary>
        public virtual string Describe()
        {
            return ContentDescription != null && !(this is ViewGroup) ? "\"" + ContentDescription + "\"" : null;
        }

        /// <summary>The text a user sees on this view, for finding it by text; null for none.</summary>
        public virtual string ShownText => null;

        /// <summary>The views the screen shows under this one (a ViewPager shows only its current page).</summary>
        public virtual IEnumerable<View> ScreenChildren => Enumerable.Empty<View>();

        /// <summary>
        /// True when a user could see it: Visible and not moved off by its own size (for example a
        /// frame slid down by its height). Ancestors are checked by the screen walk.
        /// </summary>
        public virtual bool IsOnScreen
        {
            get
            {
                if (Visibility != ViewStates.Visible || Alpha <= 0f)
                {
                    return false;
                }
                var h = Height;
                var w = Width;
                if (h > 0 && Math.Abs(TranslationY) >= h)
                {
                    return false;
                }
                if (w > 0 && Math.Abs(TranslationX) >= w)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>Whether the screen lists this view on a line of its own even with nothing to say (default: it has an id).</summary>
        public virtual bool AlwaysListed => IdName != null;

        #endregion

        public override string ToString() => GetType().Name + (IdName != null ? " " + IdName : string.Empty);
    }

    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2,
    }

    public class Paint : Java.Lang.Object
    {
    }

    /// <summary>Sets the target values at once; the end action runs on the looper.</summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View view;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
        }

        public ViewPropertyAnimator TranslationX(float value) { view.TranslationX = value; return this; }
        public ViewPropertyAnimator TranslationY(float value) { view.TranslationY = value; return this; }
        public ViewPropertyAnimator TranslationXBy(float value) { view.TranslationX += value; return this; }
        public ViewPropertyAnimator TranslationYBy(float value) { view.TranslationY += value; return this; }
        public ViewPropertyAnimator Alpha(float value) { view.Alpha = value; return this; }
        public ViewPropertyAnimator ScaleX(float value) { view.ScaleX = value; return this; }
        public ViewPropertyAnimator ScaleY(float value) { view.ScaleY = value; return this; }
        public ViewPropertyAnimator Rotation(float value) { view.Rotation = value; return this; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator SetInterpolator(Java.Lang.Object interpolator) => this;
        public ViewPropertyAnimator SetListener(Java.Lang.Object listener) => this;

        public ViewPropertyAnimator WithEndAction(Action action)
        {
            Looper.MainLooper.Post(action);
            return this;
        }

        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable) => WithEndAction(runnable.Run);

        public void Start()
        {
        }

        public void Cancel()
        {
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }

        public InflateException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
    }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Android.Content.Context context, int id) => new Animation();
    }
}
