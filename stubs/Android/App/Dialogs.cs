// Stand-in for Android.App.Dialog and AlertDialog with its Builder (Mono.Android). A shown dialog
// is the host's open dialog until it is dismissed; the device answers it by a button's (or list
// item's) text (AndroidHost.AnswerDialog), which calls that button's handler and dismisses it, as
// a phone does.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        /// <summary>
        /// Stored only: nothing in this stub reads it, while on Android a cancelable dialog also
        /// closes on the back key.
        /// </summary>
        public bool Cancelable { get; set; } = true;
        public string Title { get; set; }
        public string Message { get; set; }
        public string[] Items { get; set; }
        public EventHandler<DialogClickEventArgs> ItemsHandler { get; set; }

        /// <summary>The buttons by "which" (-1 positive, -2 negative) (stand-in only).</summary>
        public Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> Buttons { get; } = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        public void Show()
        {
            if (!IsShowing)
            {
                IsShowing = true;
                AndroidHost.ShowDialog(this);
            }
        }

        public void Dismiss()
        {
            if (IsShowing)
            {
                IsShowing = false;
                AndroidHost.RemoveDialog(this);
            }
        }

        /// <summary>
        /// Cancel only dismisses here, since this stub has no cancel listener; Android's
        /// Dialog.cancel also calls the OnCancelListener when one is set.
        /// </summary>
        public void Cancel() => Dismiss();

        /// <summary>Title, message, list items and buttons for the screen (stand-in only).</summary>
        public string DescribeDialog()
        {
            var parts = new List<string>();
            if (Title != null)
            {
                parts.Add(ScreenText.Quote(Title));
            }
            if (Message != null)
            {
                parts.Add(ScreenText.Quote(Message));
            }
            if (Items != null)
            {
                parts.Add("items: " + string.Join(" | ", Items.Select(i => "[" + i + "]")));
            }
            parts.AddRange(new[] { -2, -1 }.Where(Buttons.ContainsKey).Select(which => "[" + Buttons[which].text + "]"));
            return parts.Count == 0 ? "(dialog)" : string.Join(" ", parts);
        }

        /// <summary>The button and item texts the device can answer with (stand-in only).</summary>
        public IReadOnlyList<string> ButtonTexts => Buttons.OrderBy(b => b.Key).Select(b => b.Value.text).Concat(Items ?? new string[0]).ToList();

        /// <summary>Presses the button or list item with this text (stand-in only).</summary>
        public void Answer(string text)
        {
            bool Same(string s) => string.Equals(s?.Trim(), text.Trim(), StringComparison.OrdinalIgnoreCase);
            var button = Buttons.FirstOrDefault(b => Same(b.Value.text));
            var item = Items == null ? -1 : Array.FindIndex(Items, Same);
            if (button.Value.text != null)
            {
                button.Value.handler?.Invoke(this, new DialogClickEventArgs(button.Key));
            }
            else if (item >= 0)
            {
                ItemsHandler?.Invoke(this, new DialogClickEventArgs(item));
            }
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        internal AlertDialog(Context context) : base(context)
        {
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title) => With(() => dialog.Title = title);
            public Builder SetMessage(string message) => With(() => dialog.Message = message);
            public Builder SetCancelable(bool cancelable) => With(() => dialog.Cancelable = cancelable);
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => With(() => dialog.Buttons[-1] = (text, handler));
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => With(() => dialog.Buttons[-2] = (text, handler));

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => With(() =>
            {
                dialog.Items = items;
                dialog.ItemsHandler = handler;
            });

            private Builder With(Action set)
            {
                set();
                return this;
            }

            /// <summary>
            /// Each builder holds a single dialog, so a second Show returns and reshows that same
            /// dialog, unlike Android, whose Builder.show creates a new dialog on every call.
            /// </summary>
            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }
}
