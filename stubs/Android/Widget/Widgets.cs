// Stand-in for Android.Widget's ImageView, SeekBar, the layouts (FrameLayout, LinearLayout,
// RelativeLayout, AbsoluteLayout, ScrollView, HorizontalScrollView) and Toast (Mono.Android). An
// ImageView records the NAME of the image resource it shows (SetImageResource / android:src) or a
// bitmap's description; a Toast is recorded by the host.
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

        /// <summary>
        /// The defStyleAttr argument is ignored here, while Android applies that style's default
        /// attributes.
        /// </summary>
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        /// <summary>What the view shows: the resource name ("DcBackButton"), or a bitmap's description.</summary>
        public string ImageDescription { get; private set; }

        public Bitmap Bitmap { get; private set; }

        public void SetImageResource(int resId)
        {
            Bitmap = null;
            var name = resId == 0 ? null : Android.App.AndroidHost.ResourceTable.EntryOf(resId);
            if (resId != 0 && name == null)
            {
                // A phone logs "Unable to find resource" and shows nothing.
                Android.Util.Log.Warn("ImageView", "Unable to find resource: 0x" + resId.ToString("x"));
                name = "(no resource 0x" + resId.ToString("x") + ")";
            }
            ImageDescription = name;
        }

        public void SetImageBitmap(Bitmap bm)
        {
            Bitmap = bm;
            ImageDescription = bm?.Description;
        }

        protected internal override void ApplyLayoutAttributes(IReadOnlyDictionary<string, string> a)
        {
            base.ApplyLayoutAttributes(a);
            if (a.TryGetValue("src", out var src))
            {
                // Only the name after the first slash is kept, so "@drawable/DcBackButton" records
                // "DcBackButton"; nothing is looked up and no missing-resource warning can appear,
                // unlike Android, which loads that drawable.
                ImageDescription = src.Substring(src.IndexOf('/') + 1);
            }
        }

        public override string Describe()
        {
            var d = base.Describe();
            return ImageDescription == null ? d : (d == null ? string.Empty : d + " ") + "img=" + ImageDescription;
        }
    }

    public class SeekBar : View
    {
        public SeekBar(Context context) : base(context)
        {
        }

        public event EventHandler ProgressChanged;

        /// <summary>
        /// Setting Progress here neither raises ProgressChanged nor clamps the value to the bar's
        /// range, as Android's SeekBar does.
        /// </summary>
        public int Progress { get; set; }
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

        public Orientation Orientation { get; set; }

        protected internal override void ApplyLayoutAttributes(IReadOnlyDictionary<string, string> a)
        {
            base.ApplyLayoutAttributes(a);
            if (a.TryGetValue("orientation", out var o))
            {
                Orientation = o == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            }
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
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs)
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
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
    }

    /// <summary>Shown by recording its text in the host.</summary>
    public class Toast : Java.Lang.Object
    {
        public string Text { get; private set; }

        /// <summary>
        /// The duration argument is ignored in this stub; Android shows the toast for that length.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { Text = text };

        public void Show() => Android.App.AndroidHost.AddToast(Text);
    }
}
