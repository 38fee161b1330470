// RegistrationError: what checking the registered serial found.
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
