namespace Daldevel.RemoteDesktopManager.Business
{
	public class OnePasswordCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public OnePasswordCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.OnePassword, "1Password", "Credential" + CredentialResolverConnectionType.OnePassword)
		{
		}
	}
}
