namespace Daldevel.RemoteDesktopManager
{
	public interface IBusinessSecurityProviderService
	{
	}
}
