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
