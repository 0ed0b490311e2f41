// Stand-in for Android.Widget.TextView, EditText, Button, CompoundButton (CheckBox, Switch,
// RadioButton, ToggleButton), CheckedTextView and AutoCompleteTextView (Mono.Android). Text is a
// plain string; setting it (in code, by a binding or by the device typing) raises BeforeTextChanged,
// TextChanged and AfterTextChanged as a phone does; the device's "submit" raises EditorAction.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text = string.Empty;
        private readonly List<ITextWatcher> watchers = new List<ITextWatcher>();

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected TextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public virtual string Text
        {
            get => text;
            set => ChangeText(value ?? string.Empty);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new SpannedString(text);
            set => ChangeText(value?.ToString() ?? string.Empty);
        }

        public string Hint { get; set; }
        public Java.Lang.ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public string Error { get; set; }
        public Typeface Typeface { get; set; } = Typeface.Default;
        public float TextSize { get; set; } = 42f;
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public ImeAction ImeOptions { get; set; }
        public IMovementMethod MovementMethod { get; set; }
        public ITransformationMethod TransformationMethod { get; set; }
        public int MaxLines { get; set; } = int.MaxValue;
        public bool LinksClickable { get; set; } = true;
        public int CurrentTextColor { get; private set; } = Color.Black;
        public int CurrentHintTextColor { get; private set; } = Color.Gray;

        /// <summary>True once code or a binding set the text colour (stand-in only).</summary>
        public bool TextColorSet { get; private set; }

        public void SetText(string value) => Text = value;
        public void SetText(int resid) => Text = Resources.GetString(resid);
        public void SetText(Java.Lang.ICharSequence value, BufferType type) => TextFormatted = value;
        public void SetText(string value, BufferType type) => Text = value;
        public void Append(string value) => Text = text + value;
        public void SetTextColor(Color color) { CurrentTextColor = color; TextColorSet = true; }
        public void SetHintTextColor(Color color) => CurrentHintTextColor = color;
        public void SetTypeface(Typeface typeface, TypefaceStyle style) => Typeface = Typeface.Create(typeface, style);
        public void SetTypeface(Typeface typeface) => Typeface = typeface;
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetLines(int lines) => MaxLines = lines;
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
        public void SetError(string error, Android.Graphics.Drawables.Drawable icon) => Error = error;
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom) { }
        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => watchers.Remove(watcher);

        private void ChangeText(string value)
        {
            var old = text;
            var oldSeq = new Java.Lang.String(old);
            var before = new TextChangedEventArgs(old, 0, old.Length, value.Length);
            foreach (var w in watchers.ToArray())
            {
                w.BeforeTextChanged(oldSeq, 0, old.Length, value.Length);
            }
            BeforeTextChanged?.Invoke(this, before);
            text = value;
            var newSeq = new Java.Lang.String(value);
            foreach (var w in watchers.ToArray())
            {
                w.OnTextChanged(newSeq, 0, old.Length, value.Length);
            }
            TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
            var editable = new Editable(value);
            foreach (var w in watchers.ToArray())
            {
                w.AfterTextChanged(editable);
            }
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
        }

        /// <summary>The keyboard's action key (the device's "submit"); true when handled.</summary>
        public bool OnEditorAction(ImeAction action)
        {
            var e = new EditorActionEventArgs(true, action, null);
            if (EditorAction == null)
            {
                return false;
            }
            EditorAction(this, e);
            return e.Handled;
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        protected internal override void ApplyLayoutAttributes(IAttributeSet attrs, LayoutContext layout)
        {
            base.ApplyLayoutAttributes(attrs, layout);
            var a = attrs.Values;
            if (a.TryGetValue("text", out var t))
            {
                text = layout.Text(t);
            }
            if (a.TryGetValue("hint", out var h))
            {
                Hint = layout.Text(h);
            }
            if (a.TryGetValue("textStyle", out var style) && style.Contains("bold"))
            {
                Typeface = Typeface.DefaultBold;
            }
            if (a.TryGetValue("inputType", out var input) && input.Contains("Password"))
            {
                InputType |= InputTypes.TextVariationPassword;
            }
        }

        public override string ShownText => text;

        public override string Describe()
        {
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(text))
            {
                parts.Add(Android.App.ScreenText.Quote((InputType & InputTypes.TextVariationPassword) == InputTypes.TextVariationPassword ? new string('•', text.Length) : text));
            }
            else if (!string.IsNullOrEmpty(Hint))
            {
                parts.Add("hint=" + Android.App.ScreenText.Quote(Hint));
            }
            if (!string.IsNullOrEmpty(Error))
            {
                parts.Add("error=" + Android.App.ScreenText.Quote(Error));
            }
            if (Typeface?.IsBold == true && this is Button == false)
            {
                parts.Add("bold");
            }
            if (TextColorSet)
            {
                parts.Add("color=" + new Color(CurrentTextColor));
            }
            return parts.Count == 0 ? null : string.Join(" ", parts);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
            Focusable = true;
        }

        public int SelectionStart { get; private set; }

        public void SetSelection(int index) => SelectionStart = index;

        public void SelectAll() => SelectionStart = 0;

        public override string Describe()
        {
            var d = base.Describe();
            return d == null ? "(empty)" : d;
        }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context)
        {
        }

        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Threshold { get; set; } = 2;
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
        private bool isChecked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, value));
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            return true;
        }

        protected internal override void ApplyLayoutAttributes(IAttributeSet attrs, LayoutContext layout)
        {
            base.ApplyLayoutAttributes(attrs, layout);
            if (attrs.Values.TryGetValue("checked", out var c))
            {
                isChecked = layout.Bool(c);
            }
        }

        public override string Describe()
        {
            var d = base.Describe();
            return (d == null ? string.Empty : d + " ") + (Checked ? "[x]" : "[ ]");
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(CompoundButton buttonView, bool isChecked)
            {
                ButtonView = buttonView;
                IsChecked = isChecked;
            }

            public CompoundButton ButtonView { get; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override void Toggle()
        {
            if (!Checked)
            {
                Checked = true;
            }
        }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context)
        {
        }

        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context)
        {
        }

        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Checked { get; set; }

        public void Toggle() => Checked = !Checked;
    }
}
