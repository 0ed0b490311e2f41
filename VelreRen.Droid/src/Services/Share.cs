/*
 * Builds a plain-text send intent and shows it in a chooser titled with the share title.
 */
using Android.App;
using Android.Content;
using MvvmCross.Plugins.Core;

namespace VelreRen.Droid.Services
{
    /// <summary>
    /// Shares the text and link through the apps the user picks.
    /// </summary>
    public class Share : IShare
    {
        public void ShareContext(string title, string message, string url)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraSubject, title);
            // The message and URL travel in one text extra, separated by a newline.
            intent.PutExtra(Intent.ExtraText, message + "\n" + url);
            var chooser = Intent.CreateChooser(intent, title);
            // NewTask because the chooser is started from the application context.
            chooser.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(chooser);
        }
    }
}
