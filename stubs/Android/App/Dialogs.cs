// Stand-in for Android.App.Dialog, AlertDialog (with its Builder) and ProgressDialog
// (Mono.Android). A shown dialog is the host's open dialog (AndroidHost.Dialogs) until it is
// dismissed; the device answers it by a button's text (AndroidHost.AnswerDialog), which calls that
// button's handler and dismisses it, as a phone does. Android.Support.V7.App.AlertDialog shares
// this behaviour through AlertDialogContent.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private Android.Widget.FrameLayout content;

        public Dialog(Context context)
        {
            Context = context;
        }

        public Dialog(Context context, int themeResId) : this(context)
        {
        }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public string DialogTitle { get; protected set; }
        public Window Window => null;

        /// <summary>Custom content set with SetContentView (stand-in only).</summary>
        public Android.Widget.FrameLayout ContentFrame => content ?? (content = new Android.Widget.FrameLayout(Context));

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;

        public void SetTitle(string title) => DialogTitle = title;
        public void SetTitle(int titleId) => DialogTitle = AndroidHost.AppResources.GetString(titleId);
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) { }

        public void SetContentView(int layoutResID)
        {
            ContentFrame.RemoveAllViews();
            new LayoutInflater(Context).Inflate(layoutResID, ContentFrame, true);
        }

        public void SetContentView(View view)
        {
            ContentFrame.RemoveAllViews();
            ContentFrame.AddView(view);
        }

        public View FindViewById(int id) => content?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => content?.FindViewById<T>(id);

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            IsShowing = true;
            AndroidHost.ShowDialog(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            AndroidHost.RemoveDialog(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            if (!IsShowing)
            {
                return;
            }
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public void Hide() => Dismiss();

        /// <summary>Title, message and buttons for the screen (stand-in only).</summary>
        public virtual string DescribeDialog() => DialogTitle != null ? ScreenText.Quote(DialogTitle) : "(dialog)";

        /// <summary>The button texts the device can answer with (stand-in only).</summary>
        public virtual IReadOnlyList<string> ButtonTexts => new string[0];

        /// <summary>Presses the button or list item with this text; false if there is none (stand-in only).</summary>
        public virtual bool Answer(string text) => false;

        /// <summary>The custom content (if any) for the screen (stand-in only).</summary>
        public View CustomContent => content != null && content.ChildCount > 0 ? content : null;
    }

    /// <summary>What an alert dialog shows and does, shared by both AlertDialogs (stand-in only).</summary>
    public sealed class AlertDialogContent
    {
        public string Title;
        public string Message;
        public bool Cancelable = true;
        public View View;
        public int IconId;
        public string[] Items;
        public EventHandler<DialogClickEventArgs> ItemsHandler;
        public readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> Buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        public EventHandler DismissHandler;
        public EventHandler CancelHandler;

        public static EventHandler<DialogClickEventArgs> Wrap(IDialogInterfaceOnClickListener listener) =>
            listener == null ? null : (EventHandler<DialogClickEventArgs>)((s, e) => listener.OnClick(s as IDialogInterface, e.Which));

        internal void ApplyTo(Dialog dialog)
        {
            dialog.SetTitle(Title);
            dialog.SetCancelable(Cancelable);
            if (View != null)
            {
                dialog.SetContentView(View);
            }
            if (DismissHandler != null)
            {
                dialog.DismissEvent += DismissHandler;
            }
            if (CancelHandler != null)
            {
                dialog.CancelEvent += CancelHandler;
            }
        }

        internal string Describe(Dialog dialog)
        {
            var parts = new List<string>();
            if (dialog.DialogTitle != null)
            {
                parts.Add(ScreenText.Quote(dialog.DialogTitle));
            }
            if (Message != null)
            {
                parts.Add(ScreenText.Quote(Message));
            }
            if (Items != null)
            {
                parts.Add("items: " + string.Join(" | ", Items.Select(i => "[" + i + "]")));
            }
            foreach (var which in new[] { -2, -3, -1 })
            {
                if (Buttons.TryGetValue(which, out var b))
                {
                    parts.Add("[" + b.text + "]");
                }
            }
            return parts.Count == 0 ? "(dialog)" : string.Join(" ", parts);
        }

        internal IReadOnlyList<string> ButtonTexts => Buttons.OrderBy(b => b.Key).Select(b => b.Value.text).Concat(Items ?? new string[0]).ToList();

        internal bool Answer(Dialog dialog, string text)
        {
            foreach (var b in Buttons)
            {
                if (string.Equals(b.Value.text?.Trim(), text?.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    b.Value.handler?.Invoke(dialog, new DialogClickEventArgs(b.Key));
                    dialog.Dismiss();
                    return true;
                }
            }
            if (Items != null)
            {
                for (int i = 0; i < Items.Length; i++)
                {
                    if (string.Equals(Items[i]?.Trim(), text?.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        ItemsHandler?.Invoke(dialog, new DialogClickEventArgs(i));
                        dialog.Dismiss();
                        return true;
                    }
                }
            }
            return false;
        }

        internal Button GetButton(Dialog dialog, int whichButton)
        {
            if (!Buttons.TryGetValue(whichButton, out var b))
            {
                return null;
            }
            var button = new Button(dialog.Context) { Text = b.text };
            return button;
        }
    }

    public class AlertDialog : Dialog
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
        public Button GetButton(int whichButton) => spec.GetButton(this, whichButton);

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

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        public bool Indeterminate { get; set; } = true;

        public static ProgressDialog Show(Context context, string title, string message)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
            return dialog;
        }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate) => Show(context, title, message);

        public override string DescribeDialog() => "(busy) " + base.DescribeDialog();
    }
}
