namespace Daldevel.RemoteDesktopManager
{
	public enum ApplicationEdition
	{
		FreeEdition,
		BusinessEdition,
		EnterpriseEdition,
	}
}
