namespace Daldevel.RemoteDesktopManager.Business
{
	public class DashlaneCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public DashlaneCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.Dashlanev2, "Dashlane", "Credential" + CredentialResolverConnectionType.Dashlanev2)
		{
		}
	}
}
