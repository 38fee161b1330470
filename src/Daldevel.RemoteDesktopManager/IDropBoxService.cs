namespace Daldevel.RemoteDesktopManager
{
	public interface IDropBoxService : IService
	{
	}
}
