namespace Daldevel.RemoteDesktopManager
{
	public enum RemoteEngine
	{
		DropBox,
	}
}
