namespace Daldevel.RemoteDesktopManager
{
	public enum SSHPortForwardingProtocol
	{
		Any,
		IPv4,
		IPv6,
	}
}
