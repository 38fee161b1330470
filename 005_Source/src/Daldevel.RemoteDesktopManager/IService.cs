// IService: what every service registered in the ServiceContainer has.
namespace Daldevel.RemoteDesktopManager
{
	public interface IService
	{
		string ServiceName { get; }
	}
}
