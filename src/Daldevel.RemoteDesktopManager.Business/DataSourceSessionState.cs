using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataSourceSessionState
	{
		public DataSourceSessionState(Guid dataSourceID, string repositoryID, string userName, bool isReady, bool isOffline)
		{
			this.DataSourceID = dataSourceID;
			this.RepositoryID = repositoryID;
			this.UserName = userName;
			this.IsReady = isReady;
			this.IsOffline = isOffline;
		}

		public Guid DataSourceID { get; private set; }

		public string RepositoryID { get; private set; }

		public string UserName { get; private set; }

		public bool IsReady { get; private set; }

		public bool IsOffline { get; private set; }
	}
}
