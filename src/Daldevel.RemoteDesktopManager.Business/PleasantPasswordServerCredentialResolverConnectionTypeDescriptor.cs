namespace Daldevel.RemoteDesktopManager.Business
{
	public class PleasantPasswordServerCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public PleasantPasswordServerCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.PleasantPasswordServer, "Pleasant Password Server", "Credential" + CredentialResolverConnectionType.PleasantPasswordServer)
		{
		}
	}
}
