/*
 * Each dialog is built on the activity on top at call time and returns a task that a button's
 * click handler completes, so callers can await Android's callback-based dialogs.
 */
using System.Threading.Tasks;
using Android.App;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Plugins.Core;

namespace VelreRen.Droid.Services
{
    /// <summary>
    /// Alert dialogs on the current activity. With two buttons the first is the negative one and
    /// the second the positive one.
    /// </summary>
    public class AppMessageDialog : IAppMessageDialog
    {
        /// <summary>
        /// Resolved on every access, so a dialog attaches to whichever activity is on top when it
        /// is shown.
        /// </summary>
        Activity CurrentActivity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public Task<DialogButton> ShowAppDialog(string message, string title, string button1, bool isCancelable)
        {
            // A null second button selects the single-button branch below.
            return ShowAppDialog(message, title, button1, null, isCancelable);
        }

        public Task<DialogButton> ShowAppDialog(string message, string title, string button1, string button2, bool isCancelable)
        {
            // TrySetResult is used so a second callback on the same source is ignored instead of
            // throwing.
            var result = new TaskCompletionSource<DialogButton>();
            var builder = new AlertDialog.Builder(CurrentActivity)
                .SetTitle(title)
                .SetMessage(message)
                .SetCancelable(isCancelable);
            if (button2 == null)
            {
                // With one button it becomes the positive button, and pressing it still yields
                // DialogButton1.
                builder.SetPositiveButton(button1, (sender, e) => result.TrySetResult(DialogButton.DialogButton1));
            }
            else
            {
                builder.SetNegativeButton(button1, (sender, e) => result.TrySetResult(DialogButton.DialogButton1));
                builder.SetPositiveButton(button2, (sender, e) => result.TrySetResult(DialogButton.DialogButton2));
            }
            builder.Show();
            return result.Task;
        }

        public Task<string> ShowOptionDialog(string title, string message, bool isCancelable, string cancel, params string[] options)
        {
            var result = new TaskCompletionSource<string>();
            // Tapping an item completes the task with options[e.Which], the text at the tapped
            // index; the negative button returns the cancel text itself, so callers compare the
            // result against it.
            new AlertDialog.Builder(CurrentActivity)
                .SetTitle(title)
                .SetCancelable(isCancelable)
                .SetItems(options, (sender, e) => result.TrySetResult(options[e.Which]))
                .SetNegativeButton(cancel, (sender, e) => result.TrySetResult(cancel))
                .Show();
            return result.Task;
        }
    }
}
