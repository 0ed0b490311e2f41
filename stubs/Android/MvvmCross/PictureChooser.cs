// Stand-in for the Android task of MvvmCross 6's PictureChooser plugin (MvxPictureChooserTask):
// asks the gallery or the camera for a picture through the top activity and hands its bytes
// back; a cancelled request calls assumeCancelled. The setup registers it as plugin loading would.
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views.Base;

namespace MvvmCross.Plugin.PictureChooser
{
    public class MvxPictureChooserTask : IMvxPictureChooserTask
    {
        const int PictureRequestCode = 30001;

        public void ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled)
        {
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            StartForPicture(intent, pictureAvailable, assumeCancelled);
        }

        public void TakePicture(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled)
        {
            StartForPicture(new Intent(MediaStore.ActionImageCapture), pictureAvailable, assumeCancelled);
        }

        /// <summary>
        /// The gallery answers with a content address; the camera, asked for no output file, with
        /// the picture itself in the extras ("data").
        /// </summary>
        void StartForPicture(Intent intent, Action<Stream> pictureAvailable, Action assumeCancelled)
        {
            var resultSource = Mvx.IoCProvider.Resolve<IMvxIntentResultSource>();
            EventHandler<MvxIntentResultEventArgs> handler = null;
            handler = (sender, e) =>
            {
                if (e.RequestCode != PictureRequestCode)
                    return;
                resultSource.Result -= handler;
                if (e.ResultCode == Result.Ok && e.Data?.Data != null)
                {
                    using (var stream = Application.Context.ContentResolver.OpenInputStream(e.Data.Data))
                    {
                        pictureAvailable(stream);
                    }
                }
                else if (e.ResultCode == Result.Ok && e.Data?.Extras?.Get("data") is Bitmap bitmap)
                {
                    using (var stream = new MemoryStream())
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                        stream.Position = 0;
                        pictureAvailable(stream);
                    }
                }
                else
                {
                    assumeCancelled();
                }
            };
            resultSource.Result += handler;
            Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity.StartActivityForResult(intent, PictureRequestCode);
        }
    }
}
