// The view shown in a tab, as the services hand it out (callers cast it to what they need, e.g. IJumpView).
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface IBaseEmbeddedView
	{
		Connection Connection { get; }

		bool IsConnected { get; }
	}
}
