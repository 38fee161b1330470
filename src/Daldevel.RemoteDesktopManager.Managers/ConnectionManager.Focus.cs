using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		/// <summary>
		/// The entry the user works on is about to change (another one is selected in the navigation): the views that
		/// edit it save or drop their changes.
		/// </summary>
		public static event Action CurrentConnectionChanged;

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
