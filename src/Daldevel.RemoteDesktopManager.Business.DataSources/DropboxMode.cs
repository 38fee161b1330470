namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public enum DropboxMode
	{
		Cloud,
		LocalPath,
	}
}
