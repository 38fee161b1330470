namespace Daldevel.RemoteDesktopManager
{
	public enum SSHPortForwardingLocation
	{
		Local,
		Remote,
		Dynamic,
	}
}
