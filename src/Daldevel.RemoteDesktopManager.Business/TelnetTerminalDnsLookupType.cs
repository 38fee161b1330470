namespace Daldevel.RemoteDesktopManager.Business
{
	public enum TelnetTerminalDnsLookupType
	{
		Off,
		Auto,
		On,
	}
}
