// IRDMS2FLoginResult: what the dialog behind UIService returns (RDMS2FLoginResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IRDMS2FLoginResult
	{
		bool Canceled { get; set; }

		bool GoOffline { get; set; }

		bool IsTwoFactor { get; set; }

		string ValidationCode { get; set; }
	}
}
