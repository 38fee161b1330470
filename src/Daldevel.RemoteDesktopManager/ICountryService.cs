namespace Daldevel.RemoteDesktopManager
{
	public interface ICountryService : IService
	{
	}
}
