// IImportExportService: the service interface that ImportExportService implements and callers reach through Kernel.ImportExportService.
namespace Daldevel.RemoteDesktopManager
{
	public interface IImportExportService : IService
	{
	}
}
