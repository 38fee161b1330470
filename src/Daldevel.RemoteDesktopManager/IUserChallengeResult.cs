namespace Daldevel.RemoteDesktopManager
{
	public interface IUserChallengeResult
	{
		bool Cancel { get; set; }

		string FriendlyName { get; set; }

		string FriendlyText { get; set; }
	}
}
