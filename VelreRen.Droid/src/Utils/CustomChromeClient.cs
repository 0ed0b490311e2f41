/*
 * Supplies a WebChromeClient for pages that contain file inputs. When the page opens a file
 * picker, OnShowFileChooser hands the chooser parameters and the WebView's result callback to the
 * FileSelectedCallBack given at construction. That callback then owns picking the file and
 * reporting the result. The OpenFileChooser overloads instead start a system "get content" chooser
 * for any MIME type on the stored activity. They use request code FILECHOOSER_RESULTCODE.
 */
using Android.Net;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Webkit;
using Android.Widget;
using VelreRen.Core.ViewModels.Android;
using MvvmCross.Platforms.Android.Views;
using Android.Support.V7.App;
using Android.Content;
using Android.App;
using VelreRen.Droid.Helper;
using System.Diagnostics;
using Activity = Android.App.Activity;

namespace VelreRen.Droid.Utils
{
    public class CustomChromeClient : WebChromeClient
    {
        FileSelectedCallBack fileSelectedCallBack;
        private Activity activity;
        
        /// <summary>
        /// The activity's result handler must match this code (1) to recognise results from the
        /// choosers started below.
        /// </summary>
        public const int FILECHOOSER_RESULTCODE = 1;

        /// <summary>
        /// The mUploadMessage argument is not stored; only the activity and the file callback are
        /// kept.
        /// </summary>
        public CustomChromeClient(IValueCallback mUploadMessage, Activity act, FileSelectedCallBack fileSelectedCallBack)
        {
            activity = act;
            this.fileSelectedCallBack = fileSelectedCallBack;
        }

        public void OpenFileChooser(IValueCallback uploadMsg)
        {
            Intent i = new Intent(Intent.ActionGetContent);
           
            i.AddCategory(Intent.CategoryOpenable);
            i.SetType("*/*");
            activity.StartActivityForResult(
                Intent.CreateChooser(i, "File Chooser"),
                FILECHOOSER_RESULTCODE);

        }

        public void openFileChooser(IValueCallback uploadMsg, string acceptType)
        {
            Intent i = new Intent(Intent.ActionGetContent);
            i.AddCategory(Intent.CategoryOpenable);
            i.SetType("*/*");
            activity.StartActivityForResult(
                    Intent.CreateChooser(i, "File Chooser"),
                    FILECHOOSER_RESULTCODE);
        }

        private void OpenFileChooser(IValueCallback mUploadMessage, string acceptType, string capture)
        {
            Intent i = new Intent(Intent.ActionGetContent);
            i.AddCategory(Intent.CategoryOpenable);
            i.SetType("*/*");
            activity.StartActivityForResult(
                 Intent.CreateChooser(i, "File Browser"),
                    FILECHOOSER_RESULTCODE);
        }

        /// <summary>
        /// Returning true tells the WebView that filePathCallback will be answered by the app. Here
        /// that answer is the responsibility of fileButtonClicked.
        /// </summary>
        public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, WebChromeClient.FileChooserParams fileChooserParams)
        {
            try
            {
                fileSelectedCallBack.fileButtonClicked(fileChooserParams, filePathCallback);

            }
            catch (ActivityNotFoundException)
            {
                // If no activity can handle the request, false is returned, and the WebView treats
                // the chooser as not shown.
                return false;
            }

            return true;
        }

    }
}
