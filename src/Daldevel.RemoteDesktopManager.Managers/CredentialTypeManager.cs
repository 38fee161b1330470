using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class CredentialTypeManager
	{
		public static CredentialResolverConnectionTypeDescriptor[] Descriptors
		{
			get { return Kernel.CredentialTypeService.Descriptors; }
		}

		public static CredentialResolverConnectionTypeDescriptor Find(CredentialResolverConnectionType connectionType, string connectionSubType)
		{
			return TypeNames.Find(Descriptors, connectionType, connectionSubType);
		}

		public static CredentialResolverConnectionTypeDescriptor Find(Connection connection)
		{
			return Kernel.CredentialTypeService.Find(connection);
		}

		/// <summary>
		/// A credential entry has no action of its own on open: the program's default (show the entry) applies.
		/// </summary>
		public static OpenConnectionMode GetDefaultAction(Connection connection)
		{
			return OpenConnectionMode.Default;
		}

		/// <summary>
		/// Fills the credentials of the entry for one destination (session, VPN, gateway, ...) from the credential entry it names;
		/// with none named, the first credential entry of the private vault whose name holds the search text gives them.
		/// </summary>
		public static void PrepareCredentials(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, string privateVaultSearchString, CredentialResolveMode resolveMode)
		{
			if (string.IsNullOrEmpty(credentialConnectionID) && !string.IsNullOrEmpty(privateVaultSearchString) && PrivateConnectionManager.IsLoaded)
			{
				var found = PrivateConnectionManager.Connections.FirstOrDefault(c => c != null && c.ConnectionType == ConnectionType.Credential
					&& c.Name != null && c.Name.IndexOf(privateVaultSearchString, StringComparison.CurrentCultureIgnoreCase) >= 0);

				if (found != null)
				{
					credentialConnectionID = found.ID.ToString();
				}
			}

			Kernel.CredentialTypeService.PrepareCredentials(connection, credentialConnectionID, destination, null, resolveMode);
		}
	}
}
