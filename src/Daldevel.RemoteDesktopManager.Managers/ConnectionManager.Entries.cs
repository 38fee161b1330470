using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>Whether a quick script may run on the selected sessions.</summary>
	public enum QuickScriptActionState
	{
		NoError,
		IsInvalidScriptConnection,
	}

	public static partial class ConnectionManager
	{
		/// <summary>The loaded items of the data source (entries and folders).</summary>
		public static int ItemCount
		{
			get { return RDMConnectionList.Count; }
		}

		/// <summary>The loaded entries of the data source, folders left out.</summary>
		public static int EntryCount
		{
			get { return RDMConnectionList.Items.Count(c => c != null && c.ConnectionType != ConnectionType.Group); }
		}

		public static void SaveConnection(Connection connection, Connection original, BaseConnectionDataSource connectionDataSource)
		{
			SaveConnection(connectionDataSource, connection, original);
		}

		// Saves the file the entry carries (a document, an add-on's data) as its attachment.
		private static bool UpdateEmbeddedDataInfo(Connection connection, global::RemoteDesktopManager.AddOn.EmbeddedDataInfo embeddedData, BaseConnectionDataSource dataSource)
		{
			return SaveEmbeddedData(connection, embeddedData, dataSource);
		}

		// Reads the entries of the data source again and shows them.
		private static void ReloadDataSourcesAndRefreshView()
		{
			RefreshConnections();

			if (Kernel.UIService != null)
			{
				Kernel.UIService.RefreshView();
			}
		}
	}
}
