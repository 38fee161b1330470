// PasswordListResolverConnectionTypeDescriptor: a credential entry holding a list of accounts, one picked at open time.
namespace Daldevel.RemoteDesktopManager.Business
{
	public class PasswordListResolverConnectionTypeDescriptor : CredentialResolverConnectionTypeDescriptor
	{
		public PasswordListResolverConnectionTypeDescriptor()
			: base(CredentialResolverConnectionType.PasswordList, "Password List", "Credential" + CredentialResolverConnectionType.PasswordList)
		{
		}
	}
}
