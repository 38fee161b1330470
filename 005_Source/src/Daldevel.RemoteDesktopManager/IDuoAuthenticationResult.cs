// IDuoAuthenticationResult: what the dialog behind UIService returns (DuoAuthenticationResult in UIService implements it).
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
