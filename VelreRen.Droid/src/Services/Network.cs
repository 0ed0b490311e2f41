/*
 * Queries the system connectivity service for the active network every time the property is read,
 * without caching.
 */
using Android.App;
using Android.Content;
using Android.Net;
using MvvmCross.Plugins.Core;

namespace VelreRen.Droid.Services
{
    /// <summary>
    /// The device's connectivity, as the connectivity service reports it.
    /// </summary>
    public class Network : INetwork
    {
        public bool InternetConnectionStatus
        {
            get
            {
                var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                var networkInfo = connectivityManager.ActiveNetworkInfo;
                // No active network (null) counts as offline; otherwise IsConnected decides.
                return networkInfo != null && networkInfo.IsConnected;
            }
        }
    }
}
