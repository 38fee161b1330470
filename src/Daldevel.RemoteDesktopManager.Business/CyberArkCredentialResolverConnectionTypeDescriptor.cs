namespace Daldevel.RemoteDesktopManager.Business
{
	public class CyberArkCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public CyberArkCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.CyberArk, "CyberArk", "Credential" + CredentialResolverConnectionType.CyberArk)
		{
		}
	}
}
