namespace Daldevel.RemoteDesktopManager
{
	public interface IManifestService : IService
	{
	}
}
