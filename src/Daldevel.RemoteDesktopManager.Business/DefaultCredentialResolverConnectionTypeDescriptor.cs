namespace Daldevel.RemoteDesktopManager.Business
{
	public class DefaultCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public DefaultCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.Default, "Username/Password", "Credential" + CredentialResolverConnectionType.Default)
		{
		}
	}
}
