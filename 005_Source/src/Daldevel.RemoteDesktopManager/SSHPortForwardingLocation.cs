// Which side of an SSH port forward listens: this computer (local, ssh -L), the server (remote, ssh -R), or this computer as a SOCKS proxy (dynamic, ssh -D).
namespace Daldevel.RemoteDesktopManager
{
	public enum SSHPortForwardingLocation
	{
		Local,
		Remote,
		Dynamic,
	}
}
