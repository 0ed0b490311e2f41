/*
 * Maps icon key strings to drawable resource ids for account, language, sharing, policy, contact
 * and login entries.
 */
using System;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.IoC;

namespace VelreRen.Droid.Converters
{
    public class MoreImagesValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null key returns null. Other keys are matched as exact, case-sensitive strings,
            // and they mix styles such as "MyProfile", "my-account" and "contact us", so a binding
            // must use each key's spelling exactly.
            if (value == null) return null;
            var str = value.ToString();
            switch (str)
            {
                case "info":
                    return Resource.Drawable.Contact;
                case "MyProfile":
                    return Resource.Drawable.Profile_Icon;
                case "my-account":
                    return Resource.Drawable.More_Myprofile;
                case "MySavedSearch":
                    return Resource.Drawable.Recommanded_Icon;
                case "Onboarding":
                    return Resource.Drawable.Onboarding;
                case "contact us":
                    return Resource.Drawable.Contact_Icon;
                case "privacy":
                    return Resource.Drawable.Privacy_Policy;
                case "english":
                    return Resource.Drawable.DC_language;
                case "Arabic-1":
                    return Resource.Drawable.Arabic_Icon;
                case "share":
                    return Resource.Drawable.Share_App;
                case "logout":
                    return Resource.Drawable.More_Logout;
                case "Login":
                    return Resource.Drawable.Login_Icon;
                case "Rashid":
                    return Resource.Drawable.More_Rasheed;
                // Any key not listed falls back to the AllJobs drawable, the same fallback that
                // ImageViewValueConverter uses.
                default:
                    return Resource.Drawable.AllJobs;
            }
        }
    }
}
