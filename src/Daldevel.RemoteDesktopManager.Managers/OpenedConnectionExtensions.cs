using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class OpenedConnectionExtensions
	{
		/// <summary>
		/// Selects the tab of the session; false when the session is not shown in a tab (an external application).
		/// </summary>
		public static bool Focus(this OpenedConnection openedConnection)
		{
			if (openedConnection == null)
			{
				return false;
			}

			return EmbeddedViewManager.FocusEmbeddedView(view =>
				view != null && view.ConnectionResult != null
				&& (view.ConnectionResult.ID.ToString() == openedConnection.ID
					|| (view.ConnectionResult.Connection != null && view.ConnectionResult.Connection.ID == openedConnection.ConnectionID)));
		}
	}
}
