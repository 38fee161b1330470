namespace Daldevel.RemoteDesktopManager.Business
{
	public class PassPortalCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public PassPortalCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.PassPortal, "Passportal", "Credential" + CredentialResolverConnectionType.PassPortal)
		{
		}
	}
}
