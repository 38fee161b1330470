namespace Daldevel.RemoteDesktopManager
{
	public interface INameIDService : IService
	{
	}
}
