// Stand-in for Android.Widget.TextView, EditText, Button, CompoundButton (CheckBox, Switch) and
// CheckedTextView (Mono.Android). Text is a plain string; setting it (in code, by a binding or by
// the device typing) raises TextChanged and AfterTextChanged as a phone does.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The defStyleAttr argument is ignored in this stub, while Android's TextView reads
        /// default attribute values from that style.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public string Text
        {
            get => text;
            set
            {
                text = value ?? string.Empty;
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new Java.Lang.String(text);
            // Setting formatted text keeps only its plain string here, and the getter returns a
            // new unstyled string, whereas Android's TextView keeps the spans of styled text.
            set => Text = value?.ToString();
        }

        public string Hint { get; set; }
        public string Error { get; set; }

        /// <summary>The colour code or a binding set, if any (stand-in only).</summary>
        public Color? TextColor { get; private set; }

        public void SetTextColor(Color color) => TextColor = color;

        protected internal override void ApplyLayoutAttributes(IReadOnlyDictionary<string, string> a)
        {
            base.ApplyLayoutAttributes(a);
            if (a.TryGetValue("text", out var t))
            {
                text = LayoutInflater.Text(t);
            }
        }

        public override string ShownText => text;

        public override string Describe()
        {
            var parts = new List<string>();
            if (text.Length > 0)
            {
                parts.Add(Android.App.ScreenText.Quote(text));
            }
            else if (!string.IsNullOrEmpty(Hint))
            {
                parts.Add("hint=" + Android.App.ScreenText.Quote(Hint));
            }
            if (!string.IsNullOrEmpty(Error))
            {
                parts.Add("error=" + Android.App.ScreenText.Quote(Error));
            }
            if (TextColor != null)
            {
                parts.Add("color=" + TextColor);
            }
            return parts.Count == 0 ? null : string.Join(" ", parts);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public override string Describe() => base.Describe() ?? "(empty)";
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
            Clickable = true;
        }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context)
        {
        }

        public event EventHandler CheckedChange;

        /// <summary>
        /// Setting Checked never raises CheckedChange in this stub, unlike Android, where a change
        /// of the checked state calls the listener.
        /// </summary>
        public bool Checked { get; set; }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }
    }

    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context)
        {
        }
    }
}
