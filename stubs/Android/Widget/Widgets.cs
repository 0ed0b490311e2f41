// Stand-in for Android.Widget's ImageView, ImageButton, ProgressBar, SeekBar, the layouts
// (FrameLayout, LinearLayout, RelativeLayout, AbsoluteLayout, ScrollView, HorizontalScrollView,
// Space) and Toast (Mono.Android). An ImageView records the NAME of the image resource it shows
// (SetImageResource / android:src) or a description of a bitmap or drawable; a Toast is recorded by
// the host (AndroidHost.Toasts).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected ImageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The image resource id last set (0 for none or a bitmap/drawable).</summary>
        public int ImageResourceId { get; private set; }

        /// <summary>What the view shows: the resource name ("DcBackButton"), or a bitmap's or drawable's description.</summary>
        public string ImageDescription { get; private set; }

        public Drawable Drawable { get; private set; }
        public Bitmap Bitmap { get; private set; }

        public virtual void SetImageResource(int resId)
        {
            ImageResourceId = resId;
            Bitmap = null;
            if (resId == 0)
            {
                Drawable = null;
                ImageDescription = null;
                return;
            }
            var table = Android.App.AndroidHost.ResourceTable;
            if (table.NameOf(resId) == null)
            {
                // A phone logs "Unable to find resource" and shows nothing.
                Android.Util.Log.Warn("ImageView", "Unable to find resource: 0x" + resId.ToString("x"));
                Drawable = null;
                ImageDescription = "(no resource 0x" + resId.ToString("x") + ")";
                return;
            }
            Drawable = table.GetDrawable(resId);
            ImageDescription = table.EntryOf(resId);
        }

        public virtual void SetImageBitmap(Bitmap bm)
        {
            ImageResourceId = 0;
            Bitmap = bm;
            Drawable = bm == null ? null : new BitmapDrawable(Resources, bm);
            ImageDescription = bm?.Description;
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            ImageResourceId = drawable is ResourceDrawable r ? r.Id : 0;
            Bitmap = (drawable as BitmapDrawable)?.Bitmap;
            Drawable = drawable;
            ImageDescription = drawable?.Description;
        }

        public virtual void SetImageURI(Android.Net.Uri uri)
        {
            ImageResourceId = 0;
            Bitmap = uri?.LocalPath != null ? BitmapFactory.DecodeFile(uri.LocalPath) : null;
            Drawable = null;
            ImageDescription = uri == null ? null : "uri " + uri;
        }

        public void SetScaleType(ScaleType scaleType)
        {
        }

        public void SetColorFilter(Color color)
        {
        }

        public void SetAdjustViewBounds(bool adjustViewBounds)
        {
        }

        public class ScaleType : Java.Lang.Object
        {
            public static readonly ScaleType CenterCrop = new ScaleType();
            public static readonly ScaleType CenterInside = new ScaleType();
            public static readonly ScaleType FitCenter = new ScaleType();
            public static readonly ScaleType FitXy = new ScaleType();
            public static readonly ScaleType Center = new ScaleType();
        }

        protected internal override void ApplyLayoutAttributes(IAttributeSet attrs, LayoutContext layout)
        {
            base.ApplyLayoutAttributes(attrs, layout);
            var a = attrs.Values;
            if (a.TryGetValue("src", out var src) || a.TryGetValue("srcCompat", out src))
            {
                if (src.StartsWith("@drawable/", StringComparison.Ordinal) || src.StartsWith("@mipmap/", StringComparison.Ordinal))
                {
                    var (id, name) = layout.ImageResource(src);
                    ImageResourceId = id;
                    ImageDescription = name;
                    Drawable = Android.Graphics.Drawables.Drawable.FromResource(id, name);
                }
                else
                {
                    Drawable = layout.Drawable(src);
                    ImageDescription = Drawable?.Description;
                }
            }
        }

        public override string Describe()
        {
            var d = base.Describe();
            if (ImageDescription == null)
            {
                return d;
            }
            return (d == null ? string.Empty : d + " ") + "img=" + ImageDescription;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public virtual int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; } = true;

        protected internal override void ApplyLayoutAttributes(IAttributeSet attrs, LayoutContext layout)
        {
            base.ApplyLayoutAttributes(attrs, layout);
            var a = attrs.Values;
            if (a.TryGetValue("max", out var max) && int.TryParse(max, out var m))
            {
                Max = m;
            }
            if (a.TryGetValue("progress", out var p) && int.TryParse(p, out var pr))
            {
                Progress = pr;
                Indeterminate = false;
            }
            if (a.TryGetValue("indeterminate", out var ind))
            {
                Indeterminate = layout.Bool(ind);
            }
        }

        public override string Describe() => Indeterminate ? "(busy)" : Progress + "/" + Max;
    }

    public class AbsSeekBar : ProgressBar
    {
        public AbsSeekBar(Context context) : base(context)
        {
            Indeterminate = false;
        }

        public AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Indeterminate = false;
        }
    }

    public class SeekBar : AbsSeekBar
    {
        private int progress;

        public SeekBar(Context context) : base(context)
        {
        }

        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public override int Progress
        {
            get => progress;
            set
            {
                var v = Math.Max(0, Math.Min(Max, value));
                if (v == progress)
                {
                    return;
                }
                progress = v;
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, v, false));
            }
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected FrameLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        public GravityFlags Gravity { get; set; }

        protected internal override void ApplyLayoutAttributes(IAttributeSet attrs, LayoutContext layout)
        {
            base.ApplyLayoutAttributes(attrs, layout);
            if (attrs.Values.TryGetValue("orientation", out var o))
            {
                Orientation = o == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            }
        }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public void AddRule(LayoutRules verb)
            {
            }

            public void AddRule(LayoutRules verb, int subject)
            {
            }
        }
    }

    public enum LayoutRules
    {
        AlignParentTop = 10,
        AlignParentBottom = 12,
        CenterInParent = 13,
        Below = 3,
        Above = 2,
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context)
        {
        }

        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AbsoluteLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected AbsoluteLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool FillViewport { get; set; }

        public void ScrollTo(int x, int y)
        {
        }

        public bool FullScroll(FocusSearchDirection direction) => true;

        public void SmoothScrollTo(int x, int y)
        {
        }
    }

    public enum FocusSearchDirection
    {
        Up = 33,
        Down = 130,
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Space : View
    {
        public Space(Context context) : base(context)
        {
        }

        public Space(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override bool AlwaysListed => false;
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>Shown by recording its text in the host (AndroidHost.Toasts).</summary>
    public class Toast : Java.Lang.Object
    {
        private Toast(Context context, string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; private set; }
        public ToastLength Duration { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => new Toast(context, text?.ToString(), duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context, Android.App.AndroidHost.AppResources.GetString(resId), duration);

        public void SetText(string text) => Text = text;
        public void SetText(int resId) => Text = Android.App.AndroidHost.AppResources.GetString(resId);
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show() => Android.App.AndroidHost.AddToast(Text);
        public void Cancel() { }
    }
}
