// IReportService: the service interface that ReportService implements and callers reach through Kernel.ReportService.

namespace Daldevel.RemoteDesktopManager
{
	public interface IReportService : IService
	{
	}
}
