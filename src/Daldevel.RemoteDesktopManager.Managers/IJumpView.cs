using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface IJumpView
	{
		/// <summary>Opens the session of the entry through this session.</summary>
		void Jump(Connection connection);
	}
}
