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
