namespace Daldevel.RemoteDesktopManager.Business
{
	public class DPSCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public DPSCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.DPS, "Devolutions Password Server", "Credential" + CredentialResolverConnectionType.DPS)
		{
		}
	}
}
