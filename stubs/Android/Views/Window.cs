// Stand-in for Android.Views.Window, ContextThemeWrapper and the window and soft-input enums
// (Mono.Android). The window keeps its flags and soft-input mode; its decor view holds the
// activity's content (the frame with id android.R.id.content).
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;

namespace Android.Views
{
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustUnspecified = 0,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
        LayoutNoLimits = 512,
        Fullscreen = 1024,
        ForceNotFullscreen = 2048,
        Secure = 8192,
        TranslucentStatus = 67108864,
        TranslucentNavigation = 134217728,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000),
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
        ActionBar = 8,
        ActionBarOverlay = 9,
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            Context = context;
            DecorView = new Android.Widget.FrameLayout(context);
            Content = new Android.Widget.FrameLayout(context) { Id = ContentId };
            ((ViewGroup)DecorView).AddView(Content);
        }

        /// <summary>android.R.id.content.</summary>
        public const int ContentId = 0x01020002;

        public Context Context { get; }
        public View DecorView { get; }

        /// <summary>The frame that SetContentView fills (stand-in only).</summary>
        public Android.Widget.FrameLayout Content { get; }

        public WindowManagerFlags Flags { get; private set; }
        public SoftInput SoftInputMode { get; private set; }
        public Color StatusBarColor { get; private set; }
        public Color NavigationBarColor { get; private set; }

        public View CurrentFocus => DecorView.FindFocus();

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
        public void SetNavigationBarColor(Color color) => NavigationBarColor = color;
        public bool RequestFeature(WindowFeatures feature) => true;
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) => DecorView.Background = drawable;
        public void SetBackgroundDrawableResource(int resId) => DecorView.SetBackgroundResource(resId);

        public View FindViewById(int id) => DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => DecorView.FindViewById<T>(id);
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }

        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext)
        {
            ThemeResId = themeResId;
        }

        protected ContextThemeWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ThemeResId { get; private set; }

        /// <summary>The configuration given by ApplyOverrideConfiguration, if any.</summary>
        public Configuration OverrideConfiguration { get; private set; }

        public void ApplyOverrideConfiguration(Configuration overrideConfiguration) => OverrideConfiguration = overrideConfiguration;

        public virtual void SetTheme(int resid) => ThemeResId = resid;
    }
}
