namespace Daldevel.RemoteDesktopManager.Business
{
	// The console that a VMware entry opens its virtual machines in: the VMware Remote Console application, or the
	// player embedded in the entry's tab.
	public enum VMWareConsoleCategory
	{
		VMWareRemoteConsole,
		VMWareRemotePlayer,
	}
}
