namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ClientPlatform
	{
		Windows,
		Mac,
		Linux,
		iOS,
		Android,
	}
}
