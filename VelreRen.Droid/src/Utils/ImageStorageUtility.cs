/*
 * Declares an empty class whose only member is a do-nothing constructor.
 */
using Android.Content;
namespace VelreRen.Droid.Utils
{
    public  class ImageStorageUtility
    {
        public ImageStorageUtility()
        {
        }
    }
}
