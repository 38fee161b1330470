namespace Daldevel.RemoteDesktopManager
{
	public interface IScreenConnectLoginResult
	{
		bool Canceled { get; set; }

		string OneTimePassword { get; set; }

		string Password { get; set; }

		string Username { get; set; }
	}
}
