namespace Daldevel.RemoteDesktopManager
{
	public interface IUserChallengeQuestionResult
	{
		bool Cancel { get; set; }

		string Response { get; set; }
	}
}
