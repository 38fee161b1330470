// AppleKeychainCredentialResolverConnectionTypeDescriptor: credentials read from the user's keychain.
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
