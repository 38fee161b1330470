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
