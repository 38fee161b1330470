namespace Daldevel.RemoteDesktopManager.Business
{
	public class LogMacroScriptToolExecutionInfo
	{
		public LogMacroScriptToolExecutionInfo(Connection connection, Connection sessionTool, string dataSourceID)
		{
			this.Connection = connection;
			this.SessionTool = sessionTool;
			this.DataSourceID = dataSourceID;
		}

		public Connection Connection { get; private set; }

		public string DataSourceID { get; private set; }

		public Connection SessionTool { get; private set; }
	}
}
