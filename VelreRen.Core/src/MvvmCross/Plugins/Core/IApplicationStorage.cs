namespace MvvmCross.Plugins.Core
{
    /// <summary>
    /// Values kept by key across launches of the app.
    /// </summary>
    public interface IApplicationStorage
    {
        bool Contains(string key);
        T Get<T>(string key);
        void AddOrUpdate<T>(string key, T value, bool isSecure = false);
    }
}
