/* Stand-in for Mono.Android's Android.Net.ConnectivityManager and NetworkInfo: the phone has a
   Wi-Fi network, connected while StandIn.Phone.WifiConnected, and a mobile one, not connected. */
namespace Android.Net
{
    public sealed class ConnectivityManager : Java.Lang.Object
    {
        internal ConnectivityManager()
        {
        }

        public NetworkInfo[] GetAllNetworkInfo()
        {
            return new[]
            {
                new NetworkInfo("WIFI", StandIn.Phone.WifiConnected),
                new NetworkInfo("MOBILE", false),
            };
        }
    }

    public sealed class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(string typeName, bool isConnected)
        {
            TypeName = typeName;
            IsConnected = isConnected;
        }

        public string TypeName { get; }

        public bool IsConnected { get; }
    }
}
