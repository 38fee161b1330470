using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		public static BaseConnectionDataSource DataSource { get; set; }

		public static DataSourceSettings DataSourceSettings { get; set; }

		public static bool IsReady { get; set; }

		public static bool IsReadyOrOffline
		{
			get { return IsReady || (DataSource != null && OfflineManager.IsOffline); }
		}

		public static BaseConnectionDataSource[] DataSources
		{
			get { return OptionManager.Options.DataSourceList.ToArray(); }
		}

		/// <summary>The loaded entries: those of the list the refresh loads (RDMConnectionList), under their other name.</summary>
		public static Connection[] Connections
		{
			get { return RDMConnectionList.Items; }
			set { RDMConnectionList.LoadConnections(value ?? new Connection[0]); }
		}

		/// <summary>The loaded entry with this ID (as text); null when the text is no ID or no entry has it.</summary>
		public static Connection FindConnection(string connectionId)
		{
			System.Guid id;
			return System.Guid.TryParse(connectionId, out id) ? FindConnection(id) : null;
		}
	}
}
