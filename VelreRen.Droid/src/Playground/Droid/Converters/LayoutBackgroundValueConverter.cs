/*
 * Maps a bool to a solid background drawable for MvvmCross bindings, so a bound layout shows one
 * of two fixed colours.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace Playground.Droid.Converters
{
    public class LayoutBackgroundValueConverter : MvxValueConverter<bool, ColorDrawable>
    {
        /// <summary>
        /// False yields opaque white (255, 255, 255); true yields the lighter tint (243, 247, 251).
        /// A new drawable is built on every call.
        /// </summary>
        protected override ColorDrawable Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            /*
              
             Color #FFFFFF
             Color #F3F7FB
             
             */
            if (!value)
                return new ColorDrawable(new Color(255, 255, 255));
            else
                return new ColorDrawable(new Color(243, 247, 251));
        }
    }
}
