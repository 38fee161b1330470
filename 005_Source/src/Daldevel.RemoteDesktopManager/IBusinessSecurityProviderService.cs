// IBusinessSecurityProviderService: the security provider configuration that the client hands to the business code
// at start (BusinessManager.SecurityProviderService); the business code calls no member of it yet.
namespace Daldevel.RemoteDesktopManager
{
	public interface IBusinessSecurityProviderService
	{
	}
}
