using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class LogVPNClosedInfo
	{
		public LogVPNClosedInfo(Connection connection, string dataSourceID, Guid sessionID)
		{
			this.Connection = connection;
			this.DataSourceID = dataSourceID;
			this.SessionID = sessionID;
		}

		public Connection Connection { get; private set; }

		public string DataSourceID { get; private set; }

		public Guid SessionID { get; private set; }
	}
}
