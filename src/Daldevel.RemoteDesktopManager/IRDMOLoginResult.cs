namespace Daldevel.RemoteDesktopManager
{
	public interface IRDMOLoginResult
	{
		bool AutomaticSignIn { get; set; }

		bool Canceled { get; set; }

		string Email { get; set; }

		string Password { get; set; }
	}
}
