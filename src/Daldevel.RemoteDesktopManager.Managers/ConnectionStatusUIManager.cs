using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ConnectionStatusUIManager
	{
		/// <summary>
		/// Whether the action on the entry may go on: an expired entry (by its status or its expiry date) asks the user first.
		/// </summary>
		public static bool ProcessStatus(Connection connection, bool isOpening = true)
		{
			if (connection == null)
			{
				return false;
			}

			bool expired = connection.Status == ConnectionStatus.Expire || connection.MetaInformation.IsExpired;
			if (!expired)
			{
				return true;
			}

			string message = string.Format(isOpening ? MsgResources.TheEntryXIsExpiredOpenItAnyway : MsgResources.TheEntryXIsExpiredUseItAnyway, connection.Name);
			return UIService.ShowConfirmationMessage(message);
		}

		/// <summary>
		/// Sets the chosen status on the entries and saves them.
		/// </summary>
		public static void StatusClick(ConnectionStatusDescriptor status, Connection[] connections)
		{
			if (status == null || connections == null)
			{
				return;
			}

			ConnectionManager.DataSource.BeginBatch();
			try
			{
				foreach (Connection connection in connections.Where(c => c.Status != status.Status))
				{
					connection.Status = status.Status;
					ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection);
				}
			}
			finally
			{
				ConnectionManager.DataSource.EndBatch();
			}
		}

		/// <summary>
		/// Asks which status to give the entries, then sets it.
		/// </summary>
		public static void StatusEdit(Connection[] connections)
		{
			if (connections == null || connections.Length == 0)
			{
				return;
			}

			ConnectionStatusDescriptor[] statuses = ConnectionStatusManager.ConnectionStatusDecriptors;
			int choice = (int)DialogHelper.RunAlert(AppKit.NSAlertStyle.Informational, UIResources.mnuStatus,
				statuses[0].Name, statuses[1].Name, UIResources.butCancel, new string[0]);
			if (choice >= 0 && choice < 2 && choice < statuses.Length)
			{
				StatusClick(statuses[choice], connections);
			}
		}
	}
}
