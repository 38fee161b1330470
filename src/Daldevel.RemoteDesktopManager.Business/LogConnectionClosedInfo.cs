using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class LogConnectionClosedInfo
	{
		public LogConnectionClosedInfo(Connection connection, string dataSourceID, Guid sessionID)
		{
			this.Connection = connection;
			this.DataSourceID = dataSourceID;
			this.SessionID = sessionID;
		}

		public Connection Connection { get; private set; }

		public string DataSourceID { get; private set; }

		public Guid SessionID { get; private set; }

		public override string ToString()
		{
			return string.Format("{0} (session {1})", this.Connection != null ? this.Connection.Name : string.Empty, this.SessionID);
		}
	}
}
