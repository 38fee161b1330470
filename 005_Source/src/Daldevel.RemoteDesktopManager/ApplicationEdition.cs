// ApplicationEdition: the editions of the product that the registration service names.
namespace Daldevel.RemoteDesktopManager
{
	public enum ApplicationEdition
	{
		FreeEdition,
		BusinessEdition,
		EnterpriseEdition,
	}
}
