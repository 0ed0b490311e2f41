/*
 * Two converters for contact entries. One turns an icon key string into a drawable resource id,
 * and the other picks between two strings by the app's reading direction.
 */
using System;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.IoC;

namespace VelreRen.Droid.Converters
{
    public class ContactUsValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null key yields null, so no image is set. Any other value is matched by the exact
            // text of its ToString.
            if (value == null) return null;
            var str = value.ToString();
            switch (str)
            {
                case "icon_fb":
                    return Resource.Drawable.Facebook;
                case "icon_twitter":
                    return Resource.Drawable.Twitter;
                case "instagram":
                    return Resource.Drawable.Instagram;
                case "youtube":
                    return Resource.Drawable.YouTube;
                case "gplus":
                    return Resource.Drawable.Google;
                case "linkedin":
                    return Resource.Drawable.Linkedin;
                case "website":
                    return Resource.Drawable.Web;
                case "email":
                    return Resource.Drawable.MessageIcon;
                case "phone":
                    return Resource.Drawable.Mobile;
                // Unknown keys get the same drawable as "phone", so a new key shows that icon
                // until it gets its own case.
                default:
                    return Resource.Drawable.Mobile;
            }
        }
    }

    public class ContactUsTitleValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // When both are strings, non-RTL languages get the bound value and RTL languages get
            // the parameter. For example, value "Email" with an RTL title as parameter shows
            // "Email" only in left-to-right languages.
            if (value is string && parameter is string)
            {
                var applicationLanguage = Mvx.IoCProvider.Resolve<VelreRen.Core.Manager.IApplicationLanguage>();
                if (!applicationLanguage.IsRTL)
                {
                    return value.ToString();
                }
                return parameter.ToString();
            }

            // If either argument is not a string, the parameter's text is returned whatever the
            // language.
            return parameter.ToString();
        }
    }
}
