// Where a Dropbox data source reads its file: through the Dropbox web API, or in the local Dropbox folder.
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public enum DropboxMode
	{
		Cloud,
		LocalPath,
	}
}
