// Stands in for the macOS framework (SystemConfiguration): reachability answered from the host's network interfaces.
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using CoreFoundation;

namespace SystemConfiguration
{
	[Flags]
	public enum NetworkReachabilityFlags
	{
		TransientConnection = 1,
		Reachable = 2,
		ConnectionRequired = 4,
		ConnectionOnTraffic = 8,
		InterventionRequired = 16,
		ConnectionOnDemand = 32,
		IsLocalAddress = 65536,
		IsDirect = 131072,
		IsWWAN = 262144,
		ConnectionAutomatic = 8,
	}

	public enum StatusCode
	{
		OK = 0,
		Failed = 1001,
		InvalidArgument = 1002,
		NoKey = 1004,
	}

	public class NetworkReachability : IDisposable
	{
		readonly IPAddress address;
		readonly string host;

		public NetworkReachability (IPAddress ip) { address = ip; }

		public NetworkReachability (string address) { host = address; }

		public NetworkReachability (IPAddress localAddress, IPAddress remoteAddress) { address = remoteAddress ?? localAddress; }

		public IntPtr Handle => IntPtr.Zero;

		public bool Schedule () => true;

		public bool Schedule (CFRunLoop runLoop, string mode) => true;

		/// <summary>Reachable when an interface that is up (other than loopback) carries an address of the target's family.</summary>
		public StatusCode GetFlags (out NetworkReachabilityFlags flags)
		{
			flags = 0;
			IPAddress target = address;
			if (target == null && host != null) {
				try {
					target = Dns.GetHostAddresses (host).FirstOrDefault ();
				} catch (SocketException) {
					return StatusCode.OK;
				}
				if (target == null)
					return StatusCode.OK;
			}
			if (target != null && IPAddress.IsLoopback (target)) {
				flags = NetworkReachabilityFlags.Reachable | NetworkReachabilityFlags.IsLocalAddress | NetworkReachabilityFlags.IsDirect;
				return StatusCode.OK;
			}
			var family = target != null && target.AddressFamily == AddressFamily.InterNetworkV6 && !target.Equals (IPAddress.IPv6Any) ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
			bool up;
			try {
				up = NetworkInterface.GetAllNetworkInterfaces ().Any (n => n.OperationalStatus == OperationalStatus.Up
					&& n.NetworkInterfaceType != NetworkInterfaceType.Loopback
					&& n.GetIPProperties ().UnicastAddresses.Any (a => a.Address.AddressFamily == family));
			} catch (NetworkInformationException) {
				up = false;
			}
			if (up)
				flags = NetworkReachabilityFlags.Reachable;
			return StatusCode.OK;
		}

		public bool TryGetFlags (out NetworkReachabilityFlags flags) => GetFlags (out flags) == StatusCode.OK;

		public void Dispose () { }
	}
}

namespace CoreFoundation
{
	public class CFRunLoop
	{
		public static CFRunLoop Current { get; } = new CFRunLoop ();

		public static CFRunLoop Main => Current;
	}
}
