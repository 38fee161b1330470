namespace Daldevel.RemoteDesktopManager
{
	public enum RegistrationError
	{
		NoError,
		NoSerial,
		SerialNotValid,
		EmailNotValid,
		Expired,
	}
}
