namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// What the vendor's registration service answers about a serial and the e-mail it is registered with.
	/// </summary>
	public enum ValidateLicenseOnlineResult
	{
		Valid,
		InvalidEmail,
		InvalidSerial,
		Blacklisted,
	}
}
