// One step of a database data source's schema: the version it brings the database to and the script that does it.
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class DatabaseUpgradeAction
	{
		public DatabaseUpgradeAction(int version, string script)
		{
			Version = version;
			Script = script;
		}

		public int Version { get; }

		public string Script { get; }
	}
}
