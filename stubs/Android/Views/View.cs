// Stand-in for Android.Views.View (Mono.Android). A view holds its state (id, visibility, enabled,
// background, translation, layout size) and raises Click from the device's touches; nothing is
// drawn. For the screen (AndroidHost.DescribeScreen) a view tells what it shows through the
// virtual Describe() and ScreenChildren (stand-in only), which subclasses such as TextView,
// ImageView, WebView, RecyclerView and ViewPager override.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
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
        InsideInset = 16777216,
        OutsideInset = 50331648,
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class View : Java.Lang.Object
    {
        private IOnTouchListener touchListener;
        private bool pressed;
        private float pressX, pressY;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public const int NoId = -1;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Selected { get; set; }
        public string ContentDescription { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public float TranslationY { get; set; }
        public bool SaveFromParentEnabled { get; set; } = true;
        public bool ScrollbarFadingEnabled { get; set; } = true;
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public Android.OS.IBinder WindowToken { get; } = new Android.OS.Binder();

        /// <summary>Width in pixels: the layout width, match_parent taking the parent's (screen 1080).</summary>
        public int Width => Measure(LayoutParameters?.Width, p => p.Width, Android.App.AndroidHost.ScreenWidth);

        /// <summary>Height in pixels: the layout height, match_parent taking the parent's (screen 1920).</summary>
        public int Height => Measure(LayoutParameters?.Height, p => p.Height, Android.App.AndroidHost.ScreenHeight);

        private int Measure(int? spec, Func<View, int> parentSize, int screen)
        {
            if (spec == null || spec == ViewGroup.LayoutParams.MatchParent)
            {
                return Parent is View p ? parentSize(p) : screen;
            }
            return Math.Max(0, spec.Value);
        }

        /// <summary>True when this view and all its ancestors are Visible.</summary>
        public bool IsShown => Visibility == ViewStates.Visible && (!(Parent is View p) || p.IsShown);

        public Drawable Background { get; set; }

        /// <summary>The id's name in the app's Resource.Id ("content_frame"), or null (stand-in only).</summary>
        public string IdName => Id == NoId ? null : Android.App.AndroidHost.ResourceTable?.EntryOf(Id);

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Android.App.AndroidHost.ResourceTable.GetDrawable(resid);

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public View FindViewById(int id) => SelfAndDescendants().FirstOrDefault(v => v.Id == id && id != NoId);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>This view and everything under it, in tree order (stand-in only).</summary>
        public virtual IEnumerable<View> SelfAndDescendants()
        {
            yield return this;
        }

        #region Clicks and touches

        public event EventHandler Click;

        public void SetOnTouchListener(IOnTouchListener listener) => touchListener = listener;

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>The touch listener first, then OnTouchEvent, as on a phone.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e) => Enabled && touchListener != null && touchListener.OnTouch(this, e) || OnTouchEvent(e);

        /// <summary>A clickable view takes the touch and clicks when the finger lifts where it went down.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Clickable && Click == null)
            {
                return false;
            }
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    pressed = true;
                    pressX = e.GetX();
                    pressY = e.GetY();
                    break;
                case MotionEventActions.Move:
                    pressed &= Math.Abs(e.GetX() - pressX) <= MotionEvent.TouchSlop && Math.Abs(e.GetY() - pressY) <= MotionEvent.TouchSlop;
                    break;
                case MotionEventActions.Up:
                    if (pressed && Enabled)
                    {
                        PerformClick();
                    }
                    pressed = false;
                    break;
                default:
                    pressed = false;
                    break;
            }
            return true;
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        #endregion

        #region Layout attributes and the screen (stand-in only)

        /// <summary>
        /// Applies the attributes of this view's element in a layout file (by local name); the
        /// inflater calls it right after creating the view. Subclasses apply their own after the base.
        /// </summary>
        protected internal virtual void ApplyLayoutAttributes(IReadOnlyDictionary<string, string> a)
        {
            if (a.TryGetValue("id", out var id))
            {
                Id = LayoutInflater.IdOf(id);
            }
            if (a.TryGetValue("layout_width", out var w) | a.TryGetValue("layout_height", out var h))
            {
                LayoutParameters = new ViewGroup.LayoutParams(LayoutInflater.Size(w ?? "wrap_content"), LayoutInflater.Size(h ?? "wrap_content"));
            }
        }

        /// <summary>What the screen shows for this view besides its id and type; null for nothing.</summary>
        public virtual string Describe() => ContentDescription != null && !(this is ViewGroup) ? "\"" + ContentDescription + "\"" : null;

        /// <summary>The text a user sees on this view, for finding it by text; null for none.</summary>
        public virtual string ShownText => null;

        /// <summary>The views the screen shows under this one (a ViewPager shows only its current page).</summary>
        public virtual IEnumerable<View> ScreenChildren => Enumerable.Empty<View>();

        /// <summary>True when a user could see it: Visible and not slid off by its own height. Ancestors are checked by the screen walk.</summary>
        public bool IsOnScreen => Visibility == ViewStates.Visible && !(Height > 0 && Math.Abs(TranslationY) >= Height);

        /// <summary>Whether the screen lists this view on a line of its own even with nothing to say (default: it has an id).</summary>
        public virtual bool AlwaysListed => IdName != null;

        #endregion

        public override string ToString() => GetType().Name + (IdName != null ? " " + IdName : string.Empty);
    }

    /// <summary>Sets the target values at once.</summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View view;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
        }

        public ViewPropertyAnimator TranslationY(float value)
        {
            view.TranslationY = value;
            return this;
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}
