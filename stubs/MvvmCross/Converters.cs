// Stand-in for MvvmCross 6 (MvvmCross.Converters, MvvmCross.UI, MvvmCross.Plugin.Color): value
// converters that bindings apply, and the colour type of the colour converters.
using System;
using System.Globalization;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            Convert(value is TFrom from ? from : default(TFrom), targetType, parameter, culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            ConvertBack(value is TTo to ? to : default(TTo), targetType, parameter, culture);

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}

namespace MvvmCross.UI
{
    public struct MvxColor
    {
        public MvxColor(int red, int green, int blue, int alpha = 255)
        {
            R = red;
            G = green;
            B = blue;
            A = alpha;
        }

        public int R { get; }
        public int G { get; }
        public int B { get; }
        public int A { get; }
        public int ARGB => (A << 24) | (R << 16) | (G << 8) | B;

        /// <summary>
        /// "#RRGGBB" or "#AARRGGBB".
        /// </summary>
        public static MvxColor ParseHexString(string hex)
        {
            var value = Convert.ToUInt32(hex.TrimStart('#'), 16);
            var alpha = hex.TrimStart('#').Length > 6 ? (int)(value >> 24) : 255;
            return new MvxColor((int)(value >> 16) & 0xFF, (int)(value >> 8) & 0xFF, (int)value & 0xFF, alpha);
        }

        public override string ToString() => string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
    }
}

namespace MvvmCross.Plugin.Color
{
    using MvvmCross.Converters;
    using MvvmCross.UI;

    /// <summary>
    /// Subclasses give an MvxColor; the binding receives that colour.
    /// </summary>
    public abstract class MvxColorValueConverter : MvxValueConverter
    {
        protected abstract MvxColor Convert(object value, object parameter, CultureInfo culture);

        /// <summary>
        /// The MvxColor itself goes to the binding and targetType is ignored, whereas the MvvmCross
        /// colour plugin turns it into the platform's native colour.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            Convert(value, parameter, culture);
    }
}
