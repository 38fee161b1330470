// IDiagnosticService: the service interface that DiagnosticService implements and callers reach through Kernel.DiagnosticService.
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDiagnosticService : IService
	{
		string CreateDiagnosticReport();
	}
}
