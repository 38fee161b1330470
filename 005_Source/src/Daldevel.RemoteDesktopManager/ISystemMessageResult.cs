// ISystemMessageResult: what the dialog behind UIService returns (SystemMessageResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface ISystemMessageResult
	{
		bool DontShowMessageAgain { get; set; }
	}
}
