// The outside vault account that credentials come from: the kind of vault and the account's user name.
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
