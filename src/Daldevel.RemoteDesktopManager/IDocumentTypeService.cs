using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDocumentTypeService : IService
	{
		string ExportDocumentToString(Connection connection);
		DocumentTypeDescriptor Find(Connection connection);
		string PrepareDocument(Connection connection);
	}
}
