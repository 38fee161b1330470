using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISupportService : IService
	{
		bool IsSupported(IConnectionTypeDescriptor descriptor);
	}
}
