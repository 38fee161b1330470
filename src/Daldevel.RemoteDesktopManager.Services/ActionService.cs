using System;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class ActionService : IActionService
	{
		public string ServiceName => "Action Service";

		public bool AddConnection(Connection connection, bool refresh, bool prompt = true)
		{
			return ActionManager.AddConnection(connection, refresh, prompt);
		}

		public bool ChangeMasterKey()
		{
			return ActionManager.ChangeMasterKey();
		}

		public void CheckInAutomaticallyOnClose(Connection connection)
		{
			ActionManager.CheckInAutomaticallyOnClose(connection);
		}

		public DialogResult EditConnection(Connection connection, bool isNew = false, bool showSidebar = true)
		{
			return ActionManager.EditConnection(connection, isNew, showSidebar);
		}

		public void ExecuteEntry(Connection connection, OpenConnectionMode openConnectionMode)
		{
			ActionManager.ExecuteEntry(connection, openConnectionMode);
		}

		public void ExecuteMacroScript(Connection currentConnection, Connection sessionTool, ExecuteMacroScriptMode mode)
		{
			ActionManager.ExecuteMacroScript(currentConnection, sessionTool, mode);
		}

		public void ExecuteTypingMacro(Connection currentConnection, ExecuteMacroScriptMode mode, Connection connection = null)
		{
			ActionManager.ExecuteTypingMacro(currentConnection, mode, connection);
		}

		public ConnectionResult OpenConnection(Connection connection, OpenConnectionMode openConnectionMode = OpenConnectionMode.Default)
		{
			return ActionManager.OpenConnection(connection, openConnectionMode);
		}

		public void RefreshConnections(bool resetCache = false, bool resetUserInfo = false, bool force = false, bool complete = true, bool goOnline = true)
		{
			ActionManager.RefreshConnections(resetCache, resetUserInfo, force, complete, goOnline);
		}

		public void SelectDataSource(Guid dataSourceId)
		{
			ActionManager.SelectDataSource(dataSourceId);
		}

		public Connection[] UnParentSubConnections(Connection[] connections)
		{
			return ActionManager.UnParentSubConnections(connections);
		}

		public void ViewPassword(Connection connection)
		{
			ActionManager.ViewPassword(connection);
		}
	}
}
