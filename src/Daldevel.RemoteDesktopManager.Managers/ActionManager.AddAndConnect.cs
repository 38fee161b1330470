using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		/// <summary>
		/// Reloads the navigation once an entry was added, and selects the new entry.
		/// </summary>
		public static void RefreshAfterAdd(Connection connection)
		{
			var mainForm = MainFormHost.MainForm as IMainForm;
			if (mainForm == null)
			{
				return;
			}

			mainForm.LoadAllConnectionView(true);
			if (connection != null)
			{
				mainForm.SelectConnections(connection);
			}

			mainForm.SetControlStates();
		}

		/// <summary>
		/// Adds a new entry as AddEntry does, then opens it; nothing is opened when the addition was cancelled.
		/// </summary>
		public static void AddEntryAndConnect(IConnectionSource source)
		{
			if (source == null)
			{
				return;
			}

			var before = source.CurrentConnection;
			AddEntry(source, AddConnectionType.New);

			var added = source.CurrentConnection;
			if (added == null || (before != null && before.ID == added.ID))
			{
				return;
			}

			OpenConnection(added, OpenConnectionMode.Default);
		}
	}
}
