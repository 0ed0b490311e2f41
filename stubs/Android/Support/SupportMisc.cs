// Stand-in for Android.Support.V4.Content (ContextCompat, FileProvider), Android.Support.V4.Widget
// (NestedScrollView, SwipeRefreshLayout, DrawerLayout) and Android.Support.V7.App
// (AppCompatActivity, AlertDialog, ActionBar) from the Xamarin.Android.Support packages.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id).ToArgb();

        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);

        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);

        public static void StartActivity(Context context, Intent intent, Bundle options) => context.StartActivity(intent);

        public static Java.IO.File[] GetExternalFilesDirs(Context context, string type) => new[] { context.GetExternalFilesDir(type) };
    }

    /// <summary>Gives content:// Uris that stand for files on the host (ContentResolver opens them).</summary>
    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.ForContent(authority, file.AbsolutePath);
    }
}

namespace Android.Support.V4.Widget
{
    public class NestedScrollView : Android.Widget.FrameLayout
    {
        public NestedScrollView(Context context) : base(context)
        {
        }

        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool FillViewport { get; set; }

        public void ScrollTo(int x, int y)
        {
        }

        public void SmoothScrollTo(int x, int y)
        {
        }
    }

    /// <summary>Pull to refresh: the device's swipe down over it raises Refresh.</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        private float downY;

        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler Refresh;

        public bool Refreshing { get; set; }

        public void SetColorSchemeResources(params int[] colorResIds)
        {
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.ActionMasked == MotionEventActions.Down)
            {
                downY = ev.GetY();
            }
            return ev.ActionMasked == MotionEventActions.Move && ev.GetY() - downY > MotionEvent.TouchSlop * 4;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.ActionMasked == MotionEventActions.Up && e.GetY() - downY > MotionEvent.TouchSlop * 4 && Enabled)
            {
                Refreshing = true;
                Refresh?.Invoke(this, EventArgs.Empty);
            }
            return true;
        }

        public override string Describe() => Refreshing ? "(refreshing)" : null;
    }

    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void OpenDrawer(int gravity)
        {
        }

        public void CloseDrawers()
        {
        }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public bool IsShowing { get; private set; } = true;
        public void Show() => IsShowing = true;
        public void Hide() => IsShowing = false;
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        public void SetHomeButtonEnabled(bool enabled) { }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public AppCompatActivity()
        {
        }

        protected AppCompatActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            SupportActionBar = toolbar == null ? null : new ActionBar { Title = toolbar.Title };
        }

        public bool SupportRequestWindowFeature(int featureId) => true;

        public virtual bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
    }

    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context) : base(context)
        {
        }
    }

    public class AlertDialog : AppCompatDialog
    {
        private readonly AlertDialogContent spec;

        protected AlertDialog(Context context) : this(context, new AlertDialogContent())
        {
        }

        internal AlertDialog(Context context, AlertDialogContent spec) : base(context)
        {
            this.spec = spec;
            spec.ApplyTo(this);
        }

        public void SetMessage(string message) => spec.Message = message;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => spec.Buttons[whichButton] = (text, handler);
        public Android.Widget.Button GetButton(int whichButton) => spec.GetButton(this, whichButton);

        public override string DescribeDialog() => spec.Describe(this);
        public override IReadOnlyList<string> ButtonTexts => spec.ButtonTexts;
        public override bool Answer(string text) => spec.Answer(this, text);

        public class Builder : Java.Lang.Object
        {
            private readonly Context context;
            private readonly AlertDialogContent spec = new AlertDialogContent();

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder(Context context, int themeResId) : this(context)
            {
            }

            public Context Context => context;

            private static string S(int id) => AndroidHost.AppResources.GetString(id);

            public Builder SetTitle(string title) { spec.Title = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(S(titleId));
            public Builder SetTitle(Java.Lang.ICharSequence title) => SetTitle(title?.ToString());
            public Builder SetMessage(string message) { spec.Message = message; return this; }
            public Builder SetMessage(int messageId) => SetMessage(S(messageId));
            public Builder SetMessage(Java.Lang.ICharSequence message) => SetMessage(message?.ToString());
            public Builder SetCancelable(bool cancelable) { spec.Cancelable = cancelable; return this; }
            public Builder SetIcon(int iconId) { spec.IconId = iconId; return this; }
            public Builder SetView(View view) { spec.View = view; return this; }
            public Builder SetView(int layoutResId) => SetView(new LayoutInflater(context).Inflate(layoutResId, null));
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { spec.Buttons[-1] = (text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(S(textId), handler);
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => SetPositiveButton(text, AlertDialogContent.Wrap(listener));
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { spec.Buttons[-2] = (text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(S(textId), handler);
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => SetNegativeButton(text, AlertDialogContent.Wrap(listener));
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { spec.Buttons[-3] = (text, handler); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(S(textId), handler);
            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => SetNeutralButton(text, AlertDialogContent.Wrap(listener));
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { spec.Items = items; spec.ItemsHandler = handler; return this; }
            public Builder SetOnDismissListener(EventHandler handler) { spec.DismissHandler = handler; return this; }
            public Builder SetOnCancelListener(EventHandler handler) { spec.CancelHandler = handler; return this; }

            public AlertDialog Create() => new AlertDialog(context, spec);

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
