namespace Daldevel.RemoteDesktopManager.Business
{
	public class PMProCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public PMProCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.PMPro, "Password Manager Pro", "Credential" + CredentialResolverConnectionType.PMPro)
		{
		}
	}
}
