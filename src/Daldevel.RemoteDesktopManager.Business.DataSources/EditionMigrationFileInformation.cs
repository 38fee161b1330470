using System.IO;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class EditionMigrationFileInformation
	{
		public EditionMigrationFileInformation(BaseConnectionDataSource dataSource)
		{
			Datasource = dataSource;
		}

		public BaseConnectionDataSource Datasource { get; }

		public string Source { get; protected set; }

		public string Destination { get; protected set; }

		/// <summary>The destination already holds a file of that name.</summary>
		public bool IsConflicted => !string.IsNullOrEmpty(Destination) && File.Exists(Destination);

		public virtual void Migrate()
		{
		}
	}
}
