namespace Daldevel.RemoteDesktopManager.Business
{
	public class DaldevelHubCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public DaldevelHubCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.Hub, "Hub", "Credential" + CredentialResolverConnectionType.Hub)
		{
		}
	}
}
