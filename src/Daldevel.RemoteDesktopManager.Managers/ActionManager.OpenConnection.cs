using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		public static ConnectionResult OpenConnection(Connection connection)
		{
			return OpenConnection(connection, OpenConnectionMode.Default);
		}
	}
}
