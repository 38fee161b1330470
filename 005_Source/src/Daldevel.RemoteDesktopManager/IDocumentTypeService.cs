// IDocumentTypeService: the service interface that DocumentTypeService implements and callers reach through Kernel.DocumentTypeService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IDocumentTypeService : IService
	{
	}
}
