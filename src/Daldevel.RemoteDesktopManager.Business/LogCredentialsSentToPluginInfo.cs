namespace Daldevel.RemoteDesktopManager.Business
{
	public class LogCredentialsSentToPluginInfo
	{
		public LogCredentialsSentToPluginInfo(Connection connection, string dataSourceID, string pluginName)
		{
			this.Connection = connection;
			this.DataSourceID = dataSourceID;
			this.PluginName = pluginName;
		}

		public Connection Connection { get; private set; }

		public string DataSourceID { get; private set; }

		public string PluginName { get; private set; }

		public override string ToString()
		{
			return string.Format("Credentials sent to {0}", this.PluginName);
		}
	}
}
