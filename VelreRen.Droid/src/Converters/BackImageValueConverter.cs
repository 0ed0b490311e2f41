/*
 * Chooses the back-button drawable by reading direction: RTL languages get DcBackButton and others
 * get DcBackButtonEng, whatever the bound value or parameter is.
 */
using System;
using MvvmCross;
using MvvmCross.Converters;

namespace VelreRen.Droid.Converters
{
    public class BackImageValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var applicationLanguage = Mvx.IoCProvider.Resolve<VelreRen.Core.Manager.IApplicationLanguage>();
            return applicationLanguage.IsRTL ? Resource.Drawable.DcBackButton : Resource.Drawable.DcBackButtonEng;
        }
    }
}
