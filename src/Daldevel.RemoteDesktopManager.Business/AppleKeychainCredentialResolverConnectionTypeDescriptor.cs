namespace Daldevel.RemoteDesktopManager.Business
{
	public class AppleKeychainCredentialResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public AppleKeychainCredentialResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.AppleKeychain, "Apple Keychain", "Credential" + CredentialResolverConnectionType.AppleKeychain)
		{
		}
	}
}
