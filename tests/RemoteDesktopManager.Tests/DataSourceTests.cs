using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	public class DataSourceTests
	{
		// The services as the program registers them at its start (the upgrade of a database shows its progress).
		static void RegisterServices()
		{
			typeof(global::RemoteDesktopManager.Client).GetMethod("OnRegisterServices", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new global::RemoteDesktopManager.Client(), null);
		}

		// The data source as the program opens it again: its settings (ID, file) kept, a new object.
		static SQLiteConnectionDataSource Open(Guid id, string file)
		{
			var dataSource = new SQLiteConnectionDataSource { ID = id, Name = "Tests", Database = file };
			Assert.True(dataSource.Initialize());
			return dataSource;
		}

		[Fact]
		public void SQLiteFileKeepsItsEntriesAcrossOpenings()
		{
			RegisterServices();
			var id = Guid.NewGuid();
			var file = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N") + ".db");
			var entry = new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured, Host = "web01.example" };

			Open(id, file).SaveConnection(entry);

			var found = Open(id, file).GetConnections().Single(c => c.ID == entry.ID);
			Assert.Equal("web01", found.Name);
			Assert.Equal("web01.example", found.Host);

			Assert.True(Open(id, file).DeleteConnection(found));
			Assert.DoesNotContain(Open(id, file).GetConnections(), c => c.ID == entry.ID);
		}
	}
}
