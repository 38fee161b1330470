// IJumpView: a session view through which another entry's session can be opened (the jump host side).
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface IJumpView
	{
		/// <summary>Opens the session of the entry through this session.</summary>
		void Jump(Connection connection);
	}
}
