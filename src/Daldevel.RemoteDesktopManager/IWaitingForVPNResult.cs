namespace Daldevel.RemoteDesktopManager
{
	public interface IWaitingForVPNResult
	{
		bool Cancel { get; set; }
	}
}
