namespace Daldevel.RemoteDesktopManager
{
	public interface IConsoleService : IService
	{
	}
}
