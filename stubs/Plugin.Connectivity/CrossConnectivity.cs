// Stand-in for the NuGet package Xam.Plugin.Connectivity, which is not served here. It gives
// only what the code calls, CrossConnectivity.Current.IsConnected, worked out from this
// machine's network interfaces (loopback counts, as the backend stand-in listens there).
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        /// <summary>
        /// The connectivity of this device; a platform head or a test may put another in place.
        /// </summary>
        public static Connectivity Current { get; set; } = new Connectivity();
    }

    public class Connectivity
    {
        /// <summary>
        /// True while any network interface is up (or is the loopback, whose state Linux reports
        /// as unknown).
        /// </summary>
        public virtual bool IsConnected => NetworkInterface.GetAllNetworkInterfaces().Any(n =>
            n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
    }
}
