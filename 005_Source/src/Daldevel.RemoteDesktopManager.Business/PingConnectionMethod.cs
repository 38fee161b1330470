// How a host is tested for reachability: an ICMP echo, or a TCP connection to the entry's port.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PingConnectionMethod
	{
		Ping,
		Port,
	}
}
