using System.Net.NetworkInformation;
using Foundation;
using SystemConfiguration;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class NetworkHelper
    {
        /// <summary>
        /// Check Internet connectivity
        /// </summary>
        /// <remarks>It is possible that the device returns Internet connected,
        /// but that its not accessible.  For example, if the device is connected to a
        /// router, but the router is not connected to the Internet, the device
        /// will return true for this method</remarks>
        public static bool IsInternetConnected
        {
            get
            {
                // Reachability of the any-address measures general outbound connectivity rather
                // than reaching one host.
                var reachabilityStatus = new NetworkReachability(System.Net.IPAddress.Any);
                var scheduled = reachabilityStatus.Schedule();

                reachabilityStatus.TryGetFlags(out var flags);
                // A link that must first be brought up still has ConnectionRequired set, so it
                // counts as disconnected.
                return flags.HasFlag(NetworkReachabilityFlags.Reachable) && (!flags.HasFlag(NetworkReachabilityFlags.ConnectionRequired));
            }
        }

        public static string GetIPv4Address(string networkInterface)
        {
            if (string.IsNullOrEmpty(networkInterface))
                return null;

            Client.SCDynamicStore store = new Client.SCDynamicStore("RemoteDesktopManager.NetworkHelpler"); //Name of the program/"identifier"
            // Reads the IPv4 state of the named interface. Only the first entry of its Addresses
            // array is returned.
            NSArray ipAddresses = (ObjCRuntime.Runtime.GetNSObject(store.CopyValue($"State:/Network/Interface/{networkInterface}/IPv4")) as NSDictionary)?.ObjectForKey(new NSString("Addresses")) as NSArray;

            // Returns null when the key, the Addresses entry or a string first element is missing.
            if (ipAddresses != null)
                if (ipAddresses.Count > 0)
                {
                    if (!(ObjCRuntime.Runtime.GetNSObject(ipAddresses.ValueAt(0)) is NSString ipAddress))
                        return null;

                    return ipAddress.ToString();
                }

            return null;
        }

        public static string GetPrimaryIPv4Address()
        {
            // A null interface name passes through, and GetIPv4Address returns null for it.
            return GetIPv4Address(GetPrimaryNetworkInterface());
        }

        public static string GetPrimaryNetworkInterface()
        {
            Client.SCDynamicStore store = new Client.SCDynamicStore("RemoteDesktopManager.NetworkHelpler"); //Name of the program/"identifier"
            // The global IPv4 state names the interface that carries the default route. Without
            // it, null is returned.
            NSDictionary setupGlobalIpv4 = ObjCRuntime.Runtime.GetNSObject(store.CopyValue("State:/Network/Global/IPv4")) as NSDictionary;

            if (setupGlobalIpv4 == null)
                return null;

            if (!(setupGlobalIpv4.ValueForKey(new NSString("PrimaryInterface")) is NSString primaryInterface))
                return null;

            return primaryInterface.ToString();
        }
    }
}
