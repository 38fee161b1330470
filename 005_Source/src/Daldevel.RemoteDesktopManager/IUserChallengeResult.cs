// IUserChallengeResult: what the dialog behind UIService returns (UserChallengeResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IUserChallengeResult
	{
		bool Cancel { get; set; }

		string FriendlyName { get; set; }

		string FriendlyText { get; set; }
	}
}
