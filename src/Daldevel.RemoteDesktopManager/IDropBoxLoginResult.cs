namespace Daldevel.RemoteDesktopManager
{
	public interface IDropBoxLoginResult
	{
		bool Canceled { get; set; }

		string Secret { get; set; }

		string Token { get; set; }
	}
}
