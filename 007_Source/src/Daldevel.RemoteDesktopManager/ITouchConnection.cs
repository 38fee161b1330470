// A view that shows one entry and keeps it, so that its controller can hand the entry to the view.
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ITouchConnection
	{
		Connection TouchConnection { get; set; }
	}
}
