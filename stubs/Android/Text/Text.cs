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
        ClassText = 1,
        TextFlagCapSentences = 16384,
    }

    public enum FromHtmlOptions
    {
        ModeCompact = 63,
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public class SpannedString : Java.Lang.Object, ISpanned
    {
        private readonly string text;

        public SpannedString(string text)
        {
            this.text = text;
        }

        public override string ToString() => text;
        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => text.GetEnumerator();
    }

    public static class Html
    {
        /// <summary>
        /// Unlike Android, whose result keeps spans for links and styles, this stub gives only the
        /// plain text.
        /// </summary>
        public static ISpanned FromHtml(string source) => new SpannedString(Strip(source));

        /// <summary>
        /// The flags are ignored, unlike Android, where ModeCompact separates block elements by one
        /// newline instead of two.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => new SpannedString(Strip(source));

        private static string Strip(string html)
        {
            var s = Regex.Replace(html ?? string.Empty, @"<\s*(script|style)[^>]*>.*?<\s*/\s*\1\s*>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<\s*br\s*/?\s*>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<\s*/\s*(p|div|li|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
            s = WebUtility.HtmlDecode(Regex.Replace(s, @"<[^>]*>", string.Empty));
            s = Regex.Replace(s, @"[ \t\r\f]+", " ");
            s = Regex.Replace(s, @" *\n *", "\n");
            return Regex.Replace(s, @"\n{3,}", "\n\n").Trim();
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text)
        {
            Text = text;
        }

        public IEnumerable<char> Text { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Text.Method
{
    public class LinkMovementMethod : Java.Lang.Object
    {
    }
}

namespace Android.Text.Style
{
    public class URLSpan : Java.Lang.Object
    {
    }
}
