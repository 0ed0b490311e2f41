using System.Threading.Tasks;

namespace MvvmCross.Plugins.Core
{
    /// <summary>
    /// Alerts shown by the platform; each returns the button the user pressed.
    /// </summary>
    public interface IAppMessageDialog
    {
        Task<DialogButton> ShowAppDialog(string message, string title, string button1, bool isCancelable);
        Task<DialogButton> ShowAppDialog(string message, string title, string button1, string button2, bool isCancelable);

        /// <summary>
        /// Returns the text of the chosen option, or the cancel text.
        /// </summary>
        Task<string> ShowOptionDialog(string title, string message, bool isCancelable, string cancel, params string[] options);
    }
}
