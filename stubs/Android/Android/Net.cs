// Stands in for Android's connectivity manager (Android.Net); connected or not comes from the device profile.
using StandIn;

namespace Android.Net
{
    public class ConnectivityManager : Java.Lang.Object
    {
        internal ConnectivityManager()
        {
        }

        public NetworkInfo ActiveNetworkInfo => new NetworkInfo();
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo()
        {
        }

        public bool IsConnected => DeviceProfile.Current.Connected;
    }
}
