/*
 * Maps a font name to a typeface: exactly "BOLD" gives the default bold typeface, and any other
 * string gives the default one.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using MvvmCross.Converters;

namespace VelreRen.Droid.Converters
{
    public class StringToFontConverter : MvxValueConverter<string, Typeface>
    {
        static Dictionary<string, Typeface> _cache = new Dictionary<string, Typeface>();
        protected override Typeface Convert(string fontName, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // string.Equals here is ordinal and case-sensitive, so "Bold" or "bold" yields the
            // regular typeface.
            if (!fontName.Equals("BOLD"))
            {
                return Typeface.Default;
            }
            return Typeface.DefaultBold;
        }
    }
}
