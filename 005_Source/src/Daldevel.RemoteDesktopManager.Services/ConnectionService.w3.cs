// ConnectionService: the credentials of a credential entry that a part of an entry names (a proxy, a gateway).
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
	public partial class ConnectionService
	{
		public CredentialInfo GetCredentialResolved(Connection connection, string credentialConnectionID)
		{
			if (connection == null || string.IsNullOrEmpty(credentialConnectionID))
			{
				return null;
			}

			return Kernel.CredentialTypeService.GetCredentialResolved(connection.Clone(false), credentialConnectionID, CredentialRepositoryDestination.ExternalSource, CredentialResolveMode.Default);
		}
	}
}
