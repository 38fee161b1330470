using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ITouchConnection
	{
		Connection TouchConnection { get; set; }
	}
}
