using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IInstallationPathService : IService
	{
		string GetFullPathForApplication(string applicationName);
	}
}
