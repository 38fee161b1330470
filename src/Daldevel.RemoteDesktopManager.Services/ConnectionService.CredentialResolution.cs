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
