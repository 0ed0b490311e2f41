/*
 * Contract for handing a web page's file-chooser request, with its parameters and result callback,
 * to an implementer.
 */
using Android.Webkit;

namespace VelreRen.Droid.Helper
{
    public interface FileSelectedCallBack
    {
        void fileButtonClicked(WebChromeClient.FileChooserParams fileChooserParams, IValueCallback filePathCallback);
    }
}
