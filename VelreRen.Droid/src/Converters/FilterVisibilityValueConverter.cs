/*
 * Shows a view unless it is bound to false. Only a bool false gives Gone; true, null or any
 * non-bool value gives Visible.
 */
using System;
using Android.Views;
using MvvmCross.Converters;

namespace VelreRen.Droid.Converters
{
    public class FilterVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool x && !x)
                return ViewStates.Gone;
            else
                return ViewStates.Visible;
        }
    }
}
