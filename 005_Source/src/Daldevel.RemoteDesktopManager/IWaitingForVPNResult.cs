// IWaitingForVPNResult: what UIService.ShowWaitingForVPN returns: whether the user stopped waiting.
namespace Daldevel.RemoteDesktopManager
{
	public interface IWaitingForVPNResult
	{
		bool Cancel { get; set; }
	}
}
