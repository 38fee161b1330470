using System;
using System.IO;
using System.Reflection;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	// The services as the program registers them at its start (Client.OnRegisterServices), for the tests that run a
	// job without running the whole start.
	static class ProgramServices
	{
		internal static void Register()
		{
			Register(new global::RemoteDesktopManager.Client());
		}

		internal static void Register(global::RemoteDesktopManager.Client client)
		{
			typeof(global::RemoteDesktopManager.Client).GetMethod("OnRegisterServices", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(client, null);
		}

		// The client made active as the program's start makes it, in a fresh configuration folder; a new SQLite data
		// source holding the entry is selected as the program does.
		internal static SQLiteConnectionDataSource SelectNewSQLiteSource(Connection entry)
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "rdm-entries-" + Guid.NewGuid().ToString("N")));
			var client = new global::RemoteDesktopManager.Client();
			Daldevel.RemoteDesktopManager.Services.Application.ActiveClient = client;
			Register(client);
			var source = new SQLiteConnectionDataSource { ID = Guid.NewGuid(), Name = "Entries", Database = Path.Combine(FileManager.DataSourceDefaultDirectory, "entries.db") };
			Assert.True(source.Initialize());
			source.SaveConnection(entry);
			DataSourceManager.DataSource = source;
			DataSourceManager.SelectDataSource();
			return source;
		}
	}

	// The entry the user selected in the navigation.
	sealed class Selection : IConnectionSourceMac
	{
		readonly Connection entry;
		public Selection(Connection entry) { this.entry = entry; }
		public Connection CurrentConnection => entry;
		public Connection[] CurrentConnections => new[] { entry };
		public Connection[] CurrentConnectionsWithGroups => new[] { entry };
		public Connection CurrentConnectionWithGroup => entry;
		public Connection CurrentGroupConnection => null;
		public string CurrentGroup => entry.GroupMain;
		public bool IsGroupSelected => false;
		public bool IsConnectionRootSelected => false;
		public ConnectionRootType RootType => ConnectionRootType.Navigation;
		public Connection CurrentFocusedConnection => entry;
		public global::Client.Scaffolds.ConnectionModel ConnectionModel => null;
		public void BeginRename() { }
		public void NotifyCurrentConnectionListChanged() { }
		public void RefreshView(bool checkOnline = false) { }
		public void SelectConnection(Connection connection, bool extendSelection = false) { }
		public void SelectConnections(Connection[] connections) { }
		public void SelectGroup(string groupName, ConnectionRootType connectionRootType = ConnectionRootType.Navigation) { }
	}
}
