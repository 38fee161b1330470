using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDiagnosticService : IService
	{
		string CreateDiagnosticReport();
	}
}
