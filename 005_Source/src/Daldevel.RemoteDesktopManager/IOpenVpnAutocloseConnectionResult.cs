// IOpenVpnAutocloseConnectionResult: what UIService.ShowVPNAutoClose returns: whether the user kept the VPN open.
namespace Daldevel.RemoteDesktopManager
{
	public interface IOpenVpnAutocloseConnectionResult
	{
		bool Cancel { get; set; }
	}
}
