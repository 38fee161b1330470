using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	public class DataSourceTests
	{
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
			// the services as the program registers them (the upgrade of a database shows its progress)
			ProgramServices.Register();
			var id = Guid.NewGuid();
			var file = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N") + ".db");
			var entry = new Connection { ID = Guid.NewGuid(), Name = "web01", ConnectionType = ConnectionType.RDPConfigured, Host = "web01.example" };

			Open(id, file).SaveConnection(entry);

			var found = Open(id, file).GetConnections().Single(c => c.ID == entry.ID);
			Assert.Equal("web01", found.Name);
			Assert.Equal("web01.example", found.Host);

			// Saved again with another host: the entry already in the file is updated.
			found.Host = "web02.example";
			Assert.True(Open(id, file).SaveConnection(found) == true);
			found = Open(id, file).GetConnections().Single(c => c.ID == entry.ID);
			Assert.Equal("web02.example", found.Host);

			Assert.True(Open(id, file).DeleteConnection(found));
			Assert.DoesNotContain(Open(id, file).GetConnections(), c => c.ID == entry.ID);
		}

		// The server and database that .ci/run starts and creates on loopback; the environment may name others.
		[Fact]
		public void MariaDBKeepsItsEntriesAcrossOpenings()
		{
			ProgramServices.Register();
			var id = Guid.NewGuid();
			var entry = new Connection { ID = Guid.NewGuid(), Name = "web02", ConnectionType = ConnectionType.RDPConfigured, Host = "web02.example" };
			MariaDBConnectionDataSource Open()
			{
				var dataSource = new MariaDBConnectionDataSource { ID = id, Name = "Tests",
					Host = Environment.GetEnvironmentVariable("RDM_MARIADB_HOST") ?? "127.0.0.1", Database = Environment.GetEnvironmentVariable("RDM_MARIADB_DATABASE") ?? "rdm_tests",
					User = Environment.GetEnvironmentVariable("RDM_MARIADB_USER") ?? "rdm", Password = Environment.GetEnvironmentVariable("RDM_MARIADB_PASSWORD") ?? "rdm" };
				Assert.True(dataSource.Initialize());
				return dataSource;
			}

			Open().SaveConnection(entry);

			var found = Open().GetConnections().Single(c => c.ID == entry.ID);
			Assert.Equal("web02", found.Name);
			Assert.Equal("web02.example", found.Host);

			Assert.True(Open().DeleteConnection(found));
			Assert.DoesNotContain(Open().GetConnections(), c => c.ID == entry.ID);
		}

		[Fact]
		public void XmlFileKeepsItsEntriesAcrossOpenings()
		{
			ProgramServices.Register();
			var id = Guid.NewGuid();
			var file = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N") + ".xml");
			var entry = new Connection { ID = Guid.NewGuid(), Name = "web03", ConnectionType = ConnectionType.RDPConfigured, Host = "web03.example" };
			XmlConnectionDataSource Open()
			{
				var dataSource = new XmlConnectionDataSource { ID = id, Name = "Tests", FileName = file };
				Assert.True(dataSource.Initialize());
				return dataSource;
			}

			Open().SaveConnection(entry);

			var found = Open().GetConnections().Single(c => c.ID == entry.ID);
			Assert.Equal("web03.example", found.Host);

			Assert.True(Open().DeleteConnection(found));
			Assert.DoesNotContain(Open().GetConnections(), c => c.ID == entry.ID);
		}

		// A protected file read with another master key fails its check; the server refuses another password.
		[Fact]
		public void WrongMasterKeyOrPasswordIsRefused()
		{
			ProgramServices.Register();
			var id = Guid.NewGuid();
			var file = Path.Combine(Path.GetTempPath(), "rdm-" + Guid.NewGuid().ToString("N") + ".xml");
			XmlConnectionDataSource Open(string masterKey)
			{
				var dataSource = new XmlConnectionDataSource { ID = id, Name = "Tests", FileName = file, MasterKey = masterKey.ToSecureString() };
				Assert.True(dataSource.Initialize());
				return dataSource;
			}

			Open("right key").SaveConnection(new Connection { ID = Guid.NewGuid(), Name = "web04", ConnectionType = ConnectionType.RDPConfigured, Host = "web04.example" });
			Assert.Equal("web04.example", Open("right key").GetConnections().Single().Host);
			Assert.Throws<CryptographicException>(() => Open("wrong key").GetConnections());

			var mariaDB = new MariaDBConnectionDataSource { ID = Guid.NewGuid(), Name = "Tests",
				Host = Environment.GetEnvironmentVariable("RDM_MARIADB_HOST") ?? "127.0.0.1", Database = Environment.GetEnvironmentVariable("RDM_MARIADB_DATABASE") ?? "rdm_tests",
				User = Environment.GetEnvironmentVariable("RDM_MARIADB_USER") ?? "rdm", Password = "wrong password" };
			Assert.Contains("Access denied", Assert.ThrowsAny<DbException>(() => mariaDB.Initialize()).Message);
		}
	}
}
