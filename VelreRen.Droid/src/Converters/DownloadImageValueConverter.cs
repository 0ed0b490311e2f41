/*
 * Builds a remote image URL from a file name (value) and an extension (parameter) on a fixed
 * employer image path. For example, "logo" and "png" end the URL in "logo.png".
 */
using System;
using MvvmCross.Converters;

namespace VelreRen.Droid.Converters
{
    public class DownloadImageValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string && parameter is string)
            {
                return $"https://jobs-portal.example/PublishingImages/Employer/Taleo/{value.ToString()}.{parameter.ToString()}";
            }
            // If either argument is not a string, the value passes through unchanged.
            return value;
        }
    }
}
