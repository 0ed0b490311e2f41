namespace MvvmCross.Plugins.Core
{
    /// <summary>
    /// The platform's view of the network; each platform implements it.
    /// </summary>
    public interface INetwork
    {
        bool InternetConnectionStatus { get; }
    }
}
