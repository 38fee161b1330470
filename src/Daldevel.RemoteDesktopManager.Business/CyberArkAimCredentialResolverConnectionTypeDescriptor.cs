namespace Daldevel.RemoteDesktopManager.Business
{
	public class CyberArkAimCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public CyberArkAimCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.CyberArkAim, "CyberArk AIM", "Credential" + CredentialResolverConnectionType.CyberArkAim)
		{
		}
	}
}
