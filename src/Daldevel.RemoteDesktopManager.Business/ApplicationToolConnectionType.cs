namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ApplicationToolConnectionType
	{
		// No application tool: the value an entry keeps (and serializes) on the Mac.
		None,
	}
}
