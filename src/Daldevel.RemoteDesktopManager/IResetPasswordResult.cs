namespace Daldevel.RemoteDesktopManager
{
	public interface IResetPasswordResult
	{
		bool Canceled { get; set; }

		string Password { get; set; }
	}
}
