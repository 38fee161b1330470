using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IVPNService : IBaseConnectionTypeService
	{
		Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor Find(Business.VPNApplication connectionType, string connectionSubType);
		Daldevel.RemoteDesktopManager.Business.VpnResult OpenVPN(Daldevel.RemoteDesktopManager.Business.Connection connection);
	}
}
