/*
 * Renders text as a 500×500 QR code bitmap using ZXing.
 */
using System;
using Android.Graphics;
using AppHelper;
using ZXing;
using ZXing.QrCode;
using ZXing.Mobile;

namespace VelreRen.Droid.Utils
{
    class QrCodeUtility
    {
        public static Bitmap getQrCodeBitmap(String qrCodeText)
        {
            // UTF-8 is set so non-ASCII text is encoded as written rather than in the default
            // character set.
            QrCodeEncodingOptions options = new QrCodeEncodingOptions
            {
                CharacterSet = "UTF-8",
                Width = 500,
                Height = 500
            };
            BarcodeWriter qrWriter = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = options };
            return qrWriter.Write(qrCodeText);
        }
    }
}
