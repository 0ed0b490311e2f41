/*
 * Turns bound HTML into plain label text by parsing it with Android's Html.FromHtml and keeping
 * only the resulting text, so tags are stripped and entities are decoded.
 */
using System;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using MvvmCross.Converters;
using VelreRen.Core.Manager;
using MvvmCross;
using AppHelper;

namespace VelreRen.Droid.Converters
{
    public class HTMLToLabelValueConverter : MvxValueConverter
    {
        public HTMLToLabelValueConverter()
        {

        }

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                // UtilityMethods.IsEnglish chooses the branch, and only English text consults the
                // app's RTL setting. Every branch ends in the same HTML-to-text conversion.
                var isEnglish = UtilityMethods.IsEnglish(value.ToString());
                if (isEnglish)
                {
                    var applicationLanguage = Mvx.IoCProvider.Resolve<IApplicationLanguage>();
                    if (applicationLanguage.IsRTL)
                    {
                        return CreateAttributedString(value.ToString(), "right", false);
                    }
                    return CreateAttributedString(value.ToString(), "left", false);
                }
                else
                {
                   return CreateAttributedString(value.ToString(), "right", true);  
                }
            }
            // Non-string values, including null, are returned unchanged.
            return value;
        }

        private object CreateAttributedString(string html, string alignment, bool isArabic)
        {
            // Below API 24 the one-argument FromHtml is used, because the overload taking
            // FromHtmlOptions only exists from API 24. Compact mode separates block elements with
            // single line breaks.
            if ((int)Build.VERSION.SdkInt < 24)
            {
                return Html.FromHtml(html).ToString();
            }
            return Html.FromHtml(html, FromHtmlOptions.ModeCompact).ToString();
        }
    }
}
