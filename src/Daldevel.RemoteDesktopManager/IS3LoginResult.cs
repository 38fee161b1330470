namespace Daldevel.RemoteDesktopManager
{
	public interface IS3LoginResult
	{
		bool Canceled { get; set; }

		string Email { get; set; }

		string Password { get; set; }
	}
}
