namespace Daldevel.RemoteDesktopManager
{
	public interface IRDMSService : IService
	{
	}
}
