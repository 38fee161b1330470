namespace Daldevel.RemoteDesktopManager
{
	public interface IRDMSLoginResult
	{
		bool Canceled { get; set; }

		bool GoOffline { get; set; }

		string Password { get; set; }

		bool RememberPassword { get; set; }

		string UserName { get; set; }
	}
}
