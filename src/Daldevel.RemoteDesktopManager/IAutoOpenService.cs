namespace Daldevel.RemoteDesktopManager
{
	public interface IAutoOpenService : IService
	{
	}
}
