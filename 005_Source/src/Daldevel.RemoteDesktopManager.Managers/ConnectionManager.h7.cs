// ConnectionManager (focus): brings forward the tab of an opened entry.
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		/// <summary>
		/// Selects the tab opened on the entry; nothing happens when the entry has no opened tab.
		/// </summary>
		public static void FocusConnection(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			EmbeddedViewManager.FocusEmbeddedView(view => view != null && view.Connection != null && view.Connection.ID == connection.ID);
		}
	}
}
