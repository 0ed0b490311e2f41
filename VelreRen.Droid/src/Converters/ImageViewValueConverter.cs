/*
 * Maps a job-category key string to its drawable resource id.
 */
using System;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.IoC;

namespace VelreRen.Droid.Converters
{
    public class ImageViewValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null key returns null. Other keys are compared case-sensitively as whole strings
            // exactly as spelled here, so "All Jobs" would not match "all jobs" and falls to the
            // default.
            if (value == null) return null;
            var str = value.ToString();
            switch (str)
            {
                case "UAE-national-Icon":
                    return Resource.Drawable.UAENational;
                case "fresh-gradaute":
                    return Resource.Drawable.Fresh_Grad_Icon;
                case "volunteer":
                    return Resource.Drawable.Volunteer;
                case "experinced":
                    return Resource.Drawable.Experinced;
                case "determination":
                    return Resource.Drawable.Determination_People_Icon;
                case "scholership":
                    return Resource.Drawable.Scholership;
                case "featured":
                    return Resource.Drawable.Editor_choice;
                case "urgent-need":
                    return Resource.Drawable.DCUrgentNeeds;
                case "all jobs":
                    return Resource.Drawable.AllJobs;
                // Unknown keys get the same AllJobs icon as "all jobs".
                default:
                    return Resource.Drawable.AllJobs;
            }
        }
    }
}
