namespace Daldevel.RemoteDesktopManager.Business
{
	public class PasswordVaultManagerCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public PasswordVaultManagerCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.PasswordVaultManager, "Password Vault Manager", "Credential" + CredentialResolverConnectionType.PasswordVaultManager)
		{
		}
	}
}
