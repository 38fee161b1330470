namespace Daldevel.RemoteDesktopManager
{
	public interface ISystemMessageResult
	{
		bool DontShowMessageAgain { get; set; }
	}
}
