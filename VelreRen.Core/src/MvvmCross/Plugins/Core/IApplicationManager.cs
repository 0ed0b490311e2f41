namespace MvvmCross.Plugins.Core
{
    public interface IApplicationManager
    {
        /// <summary>
        /// Opens the URL outside the app.
        /// </summary>
        void Open(string url);

        /// <summary>
        /// Closes the current screen; true when the platform closed it.
        /// </summary>
        bool CloseCurrentActivity();
    }
}
