// TelnetTerminalDnsLookupType: where the host name of a terminal connection made through a proxy is resolved
// ("Do DNS name lookup at proxy end" of PuTTY): Off resolves it here, On at the proxy, Auto lets the proxy type decide.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum TelnetTerminalDnsLookupType
	{
		Off,
		Auto,
		On,
	}
}
