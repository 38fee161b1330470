namespace Daldevel.RemoteDesktopManager
{
	public interface IDuoAuthenticationResult
	{
		bool Canceled { get; set; }

		bool IsAllowed { get; set; }

		Business.Entities.RDMSLoginInfo LoginInfo { get; set; }

		string Passcode { get; set; }
	}
}
