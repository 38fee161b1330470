// The address family an SSH port forward listens on.
namespace Daldevel.RemoteDesktopManager
{
	public enum SSHPortForwardingProtocol
	{
		Any,
		IPv4,
		IPv6,
	}
}
