// Stand-in for ZXing.Net.Mobile's ZXing.Mobile.BarcodeWriter (encoding handed on to the served
// ZXing.Net package: its BarcodeWriter<Bitmap> with a renderer that makes an Android Bitmap), and
// for Refractored.Controls.CircleImageView (Refractored.Controls.CircleImageView package): an
// ImageView that is drawn round on a phone.
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Mobile
{
    public class BarcodeWriter : BarcodeWriter<Bitmap>
    {
        public BarcodeWriter()
        {
            Renderer = new BitmapRenderer();
        }
    }

    /// <summary>Renders the encoded matrix into a Bitmap, black on white; its description names the content.</summary>
    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content) => Render(matrix, format, content, null);

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var width = matrix.Width;
            var height = matrix.Height;
            var pixels = new int[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    pixels[y * width + x] = matrix[x, y] ? Color.Black.ToArgb() : Color.White.ToArgb();
                }
            }
            return new Bitmap(width, height, pixels, format.ToString().Replace("_", " ") + " " + width + "x" + height + " \"" + content + "\"");
        }
    }
}

namespace Refractored.Controls
{
    public class CircleImageView : Android.Widget.ImageView
    {
        public CircleImageView(Context context) : base(context)
        {
        }

        public CircleImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CircleImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }
}
