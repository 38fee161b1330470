namespace Daldevel.RemoteDesktopManager.Business
{
	public enum SmartFolderSearchMode
	{
		Default,
		InSmartFolderOnly,
	}
}
