// Stand-in for Android.Text, Android.Text.Method and Android.Text.Style (Mono.Android): Html.FromHtml
// gives the text with the markup removed, the input type flags, and the event arguments that
// TextView raises while the user types.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144,
        TextFlagCapCharacters = 4096,
        TextFlagCapWords = 8192,
        TextFlagCapSentences = 16384,
        TextFlagAutoCorrect = 32768,
        TextFlagMultiLine = 131072,
        TextFlagNoSuggestions = 524288,
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63,
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public interface IEditable : ISpanned
    {
    }

    public class SpannedString : Java.Lang.Object, ISpanned
    {
        private readonly string text;

        public SpannedString(string text)
        {
            this.text = text ?? string.Empty;
        }

        public int Length() => text.Length;
        public char CharAt(int index) => text[index];
        public override string ToString() => text;
        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => text.GetEnumerator();
    }

    public class SpannableString : SpannedString
    {
        public SpannableString(string text) : base(text)
        {
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }
    }

    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
        InclusiveInclusive = 18,
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source) => new SpannedString(Strip(source));

        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => new SpannedString(Strip(source));

        private static string Strip(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }
            var s = Regex.Replace(html, @"<\s*(script|style)[^>]*>.*?<\s*/\s*\1\s*>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<\s*br\s*/?\s*>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<\s*/\s*(p|div|li|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<[^>]*>", string.Empty);
            s = WebUtility.HtmlDecode(s);
            s = Regex.Replace(s, @"[ \t\r\f]+", " ");
            s = Regex.Replace(s, @" *\n *", "\n");
            s = Regex.Replace(s, @"\n{3,}", "\n\n");
            return s.Trim();
        }
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string text) => string.IsNullOrEmpty(text);
        public static bool IsEmpty(Java.Lang.ICharSequence text) => text == null || text.Length() == 0;
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }

    public interface ITextWatcher
    {
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
        void AfterTextChanged(IEditable s);
    }

    internal sealed class Editable : SpannedString, IEditable
    {
        public Editable(string text) : base(text)
        {
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }

    public interface ITransformationMethod
    {
    }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}

namespace Android.Text.Style
{
    public class UnderlineSpan : Java.Lang.Object
    {
    }

    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Android.Graphics.Color color)
        {
            Color = color;
        }

        public Android.Graphics.Color Color { get; }
    }

    public class URLSpan : Java.Lang.Object
    {
        public URLSpan(string url)
        {
            URL = url;
        }

        public string URL { get; }
    }
}
