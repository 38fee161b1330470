// IUserChallengeQuestionResult: what the dialog behind UIService returns (UserChallengeQuestionResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IUserChallengeQuestionResult
	{
		bool Cancel { get; set; }

		string Response { get; set; }
	}
}
