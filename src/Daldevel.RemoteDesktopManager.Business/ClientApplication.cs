namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ClientApplication
	{
		RemoteDesktopManager,
		Agent,
		Console,
		Hub,
	}
}
