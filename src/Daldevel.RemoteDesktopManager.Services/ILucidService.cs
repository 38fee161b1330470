namespace Daldevel.RemoteDesktopManager.Services
{
	public interface ILucidService : IService
	{
	}
}
