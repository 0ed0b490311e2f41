using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Provider;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views.Base;
using MvvmCross.Plugin.PictureChooser;

namespace VelreRen.Droid.Services
{
    /// <summary>
    /// Asks the gallery or the camera for a picture and hands its bytes back; a cancelled request
    /// calls assumeCancelled.
    /// </summary>
    public class PictureChooserTask : IMvxPictureChooserTask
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
