using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;

namespace Daldevel.RemoteDesktopManager.Business
{
	// A proxy tunnel (HTTP or SOCKS) opened before the session, as the VPN of an entry.
	public class ProxyTunnelVPNTypeDescriptor : VPNTypeDescriptor
	{
		public ProxyTunnelVPNTypeDescriptor()
			: base(VPNApplication.ProxyTunnel, "Proxy Tunnel", "VPNProxyTunnel")
		{
		}
	}
}
