/*
 * Treats the bound string as a translation key and returns its text from IApplicationLanguage. The
 * service is resolved anew on each conversion, so the text follows the current language.
 */
using System;
using MvvmCross;
using MvvmCross.Converters;

namespace VelreRen.Droid.Converters
{
    public class TextLanguageValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string key, Type targetType, object
            parameter, System.Globalization.CultureInfo culture)
        {
            var applicationLanguage = Mvx.IoCProvider.Resolve<VelreRen.Core.Manager.IApplicationLanguage>();
            return applicationLanguage.GetText(key);
        }
    }
}
