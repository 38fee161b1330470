namespace Daldevel.RemoteDesktopManager
{
	public interface IOfflinePasswordResult
	{
		bool Canceled { get; set; }

		bool Cleared { get; set; }

		string Password { get; set; }
	}
}
