// IInstallationPathService: the service interface that InstallationPathService implements and callers reach through Kernel.InstallationPathService.
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IInstallationPathService : IService
	{
		string GetFullPathForApplication(string applicationName);
	}
}
