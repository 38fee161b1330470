namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public interface ICloudDataSource
	{
	}
}
