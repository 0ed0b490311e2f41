/*
 * Platform contract for sharing a title, message and URL with other apps.
 */
namespace MvvmCross.Plugins.Core
{
    public interface IShare
    {
        void ShareContext(string title, string message, string url);
    }
}
