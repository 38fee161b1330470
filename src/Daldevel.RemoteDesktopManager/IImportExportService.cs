using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IImportExportService : IService
	{
		void ExportToRDMFile(string fileName, Connection[] connections);
		void Import(IConnectionSource source, ConnectionImportOperation operation, string[] files, ImportMode mode);
		void ImportOrLinkFiles(string[] files, bool import, string folder);
		Connection[] ReadConnectionsFromRDMFile(string fileName);
		string WriteToRDP(Connection connection, OpenConnectionMode openConnectionMode);
	}
}
