/*
 * Maps a bool to an Android ViewStates value, with options read from the binding parameter, and
 * maps Visible back to true.
 */
using System;
using Android.Views;
using MvvmCross.Converters;

namespace VelreRen.Droid.Converters
{
    public class BoolToVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var str = parameter?.ToString();
            var hideType = ViewStates.Gone;
            // The options are substring tests. "hidden" keeps the layout space by using Invisible
            // instead of Gone, and "inverse" swaps which bool shows the view. For example,
            // parameter "inverse,hidden" with true gives Invisible.
            if (str?.Contains("hidden") == true)
                hideType = ViewStates.Invisible;
            if (str?.Contains("inverse") == true)
                return (bool)value ? hideType : ViewStates.Visible;
            else
                return (bool)value ? ViewStates.Visible : hideType;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Visible converts back to true; Invisible and Gone both give false.
            return (ViewStates)value == ViewStates.Visible;
        }
    }
}
