/*
 * Chooses the carousel arrow drawable by reading direction: RTL languages get DcCarousalArrowLeft
 * and others get DcCarousalArrow, regardless of the bound value.
 */
using System;
using MvvmCross;
using MvvmCross.Converters;

namespace VelreRen.Droid.Converters
{
    public class NextArrowValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var applicationLanguage = Mvx.IoCProvider.Resolve<VelreRen.Core.Manager.IApplicationLanguage>();
            return applicationLanguage.IsRTL ? Resource.Drawable.DcCarousalArrowLeft : Resource.Drawable.DcCarousalArrow;
        }
    }
}
