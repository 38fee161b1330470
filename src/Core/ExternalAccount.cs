using Daldevel.RemoteDesktopManager.Business;

namespace Core
{
	public class ExternalAccount
	{
		/// <summary>The kind of vault (its credential type descriptor).</summary>
		public CredentialResolverConnectionTypeDescriptor Source { get; set; }

		public string UserName { get; set; }
	}
}
