/*
 * Picks text by reading direction: non-RTL languages show the bound value, and RTL languages show
 * whatever is passed as the converter parameter, with no type checks on either.
 */
using System;
using MvvmCross;
using MvvmCross.Converters;
using Java.Util;
using VelreRen.Core.Manager;

namespace VelreRen.Droid.Converters
{
    public class EmployerDescValueConverter: MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var applicationLanguage = Mvx.IoCProvider.Resolve<IApplicationLanguage>();
            if(!applicationLanguage.IsRTL){
                return value;
            }
            return parameter;
        }
    }
}
