using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager
{
	public interface IActionService : IService
	{
		bool AddConnection(Connection connection, bool refresh, bool prompt = true);
		bool ChangeMasterKey();
		void CheckInAutomaticallyOnClose(Connection connection);
		DialogResult EditConnection(Connection connection, bool isNew = false, bool showSidebar = true);
		void ExecuteEntry(Connection connection, OpenConnectionMode openConnectionMode);
		void ExecuteMacroScript(Connection currentConnection, Connection sessionTool, ExecuteMacroScriptMode mode);
		void ExecuteTypingMacro(Connection currentConnection, ExecuteMacroScriptMode mode, Connection connection = null);
		ConnectionResult OpenConnection(Connection connection, OpenConnectionMode openConnectionMode = OpenConnectionMode.Default);
		void RefreshConnections(bool resetCache = false, bool resetUserInfo = false, bool force = false, bool complete = true, bool goOnline = true);
		void SelectDataSource(System.Guid dataSourceId);
		Connection[] UnParentSubConnections(Connection[] connections);
		void ViewPassword(Connection connection);
	}
}
