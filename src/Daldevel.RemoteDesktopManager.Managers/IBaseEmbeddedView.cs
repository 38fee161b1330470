using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface IBaseEmbeddedView
	{
		Connection Connection { get; }

		bool IsConnected { get; }
	}
}
