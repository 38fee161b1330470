namespace Daldevel.RemoteDesktopManager.Business
{
	public class ConnectionStringCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public ConnectionStringCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.ConnectionString, "Connection String", "Credential" + CredentialResolverConnectionType.ConnectionString)
		{
		}
	}
}
