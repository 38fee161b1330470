using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		/// <summary>Adds the entry to the data source, asking what the addition needs, then refreshes the views.</summary>
		public static bool AddConnection(Connection connection)
		{
			return AddConnection(connection, true, true, false);
		}
	}
}
