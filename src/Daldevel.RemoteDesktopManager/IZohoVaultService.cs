namespace Daldevel.RemoteDesktopManager
{
	public interface IZohoVaultService : IService
	{
	}
}
