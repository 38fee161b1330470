using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class MRUConnectionDetail
	{
		public MRUConnectionDetail(Connection connection, DateTime openedDate)
		{
			Connection = connection;
			OpenedDate = openedDate;
		}

		public Connection Connection { get; private set; }

		public DateTime OpenedDate { get; private set; }
	}
}
