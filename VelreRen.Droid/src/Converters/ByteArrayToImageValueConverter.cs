/*
 * Decodes a bound byte array into an Android Bitmap for image views, reading the whole array from
 * offset zero.
 */
using System;
using Android.Graphics;
using MvvmCross.Converters;

namespace VelreRen.Droid.Converters
{
    public class ByteArrayToImageValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var imageByte = value as byte[];
            return BitmapFactory.DecodeByteArray(imageByte, 0, imageByte.Length);
        }
    }
}
