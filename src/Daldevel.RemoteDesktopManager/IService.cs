namespace Daldevel.RemoteDesktopManager
{
	public interface IService
	{
		string ServiceName { get; }
	}
}
