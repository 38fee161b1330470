using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISecurityProviderService : IService
	{
		ISecurityProvider Provider { get; }
		ISecurityProvider[] Providers { get; }
	}
}
