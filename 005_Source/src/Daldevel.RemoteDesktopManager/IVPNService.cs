// IVPNService: the service interface that VPNService implements and callers reach through Kernel.VPNService.

namespace Daldevel.RemoteDesktopManager
{
	public interface IVPNService : IService
	{
		Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor Find(Daldevel.RemoteDesktopManager.VPNApplication connectionType, string connectionSubType);
		Daldevel.RemoteDesktopManager.Business.VpnResult OpenVPN(Daldevel.RemoteDesktopManager.Business.Connection connection);
	}
}
