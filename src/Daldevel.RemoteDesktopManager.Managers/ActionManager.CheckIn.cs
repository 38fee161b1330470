using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		public static void CheckIn(Connection connection)
		{
			CheckIn(connection, false);
		}
	}
}
