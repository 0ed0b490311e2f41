/*
 * Colours a filter label by whether its bound text equals the localized "Select" placeholder. The
 * translation is fetched from the resolved IApplicationLanguage on every conversion, so the colour
 * follows the current language.
 */
using System;
using System.Globalization;
using Android.Util;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.Plugin.Color;
using MvvmCross.UI;
using VelreRen.Core.Manager;

namespace VelreRen.Droid.Converters
{
    public class  ActionFilterValueConverter : MvxColorValueConverter
    {
        protected override MvxColor Convert(object value, object parameter, CultureInfo culture)
        {
            var applicationLanguage = Mvx.IoCProvider.Resolve<IApplicationLanguage>();
            var selectText = applicationLanguage.GetText("Select");
            // Any value other than the translated placeholder gets the first colour, and an exact
            // match gets the second.
            if (!value.Equals(selectText))
            {
                return MvxColor.ParseHexString("#8F3E97");
            }
            return MvxColor.ParseHexString("#5C7082");
        }
    }
}
