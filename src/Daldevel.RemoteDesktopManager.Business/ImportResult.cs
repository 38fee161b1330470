namespace Daldevel.RemoteDesktopManager.Business
{
	public class ImportResult
	{
		public ImportResult(Connection[] added, Connection[] failed)
		{
			Added = added ?? new Connection[0];
			Failed = failed ?? new Connection[0];
		}

		public Connection[] Added { get; private set; }

		public Connection[] Failed { get; private set; }
	}
}
