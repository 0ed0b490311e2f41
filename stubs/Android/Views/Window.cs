// Stand-in for Android.Views.Window, ContextThemeWrapper and the window and soft-input enums
// (Mono.Android). The window keeps its flags and soft-input mode; its content frame (the frame
// with id android.R.id.content) holds the activity's views.
using System;
using Android.Content;
using Android.Content.Res;

namespace Android.Views
{
    public enum SoftInput
    {
        StateAlwaysHidden = 3,
        AdjustResize = 16,
        AdjustPan = 32,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        LayoutNoLimits = 512,
        Fullscreen = 1024,
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            Content = new Android.Widget.FrameLayout(context) { Id = 0x01020002 };
        }

        /// <summary>The frame that SetContentView fills (stand-in only).</summary>
        public Android.Widget.FrameLayout Content { get; }

        public WindowManagerFlags Flags { get; private set; }
        public SoftInput SoftInputMode { get; private set; }

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        /// <summary>The configuration given by ApplyOverrideConfiguration, if any.</summary>
        public Configuration OverrideConfiguration { get; private set; }

        public void ApplyOverrideConfiguration(Configuration overrideConfiguration) => OverrideConfiguration = overrideConfiguration;
    }
}
