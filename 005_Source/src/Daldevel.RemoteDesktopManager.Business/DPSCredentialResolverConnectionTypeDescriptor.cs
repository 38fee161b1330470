// DPSCredentialResolverConnectionTypeDescriptor: credentials read from a password server entry.
namespace Daldevel.RemoteDesktopManager.Business
{
	public class DPSCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public DPSCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.DPS, "Devolutions Password Server", "Credential" + CredentialResolverConnectionType.DPS)
		{
		}
	}
}
