using Core;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SessionVaultManager
	{
		/// <summary>The entry takes its credentials from an outside vault.</summary>
		public static bool IsExternalSource(Connection connection)
		{
			if (connection == null || connection.Credentials == null)
			{
				return false;
			}

			switch (connection.Credentials.CredentialType)
			{
				case CredentialResolverConnectionType.AppleKeychain:
				case CredentialResolverConnectionType.Dashlanev2:
				case CredentialResolverConnectionType.Hub:
				case CredentialResolverConnectionType.OnePassword:
				case CredentialResolverConnectionType.PleasantPasswordServer:
				case CredentialResolverConnectionType.PMPro:
					return true;
				default:
					return false;
			}
		}

		/// <summary>The outside account the entry's credential comes from; null when the entry uses no outside vault.</summary>
		public static ExternalAccount GetExternalAccountFromCredentialAndConnection(Credential credential, Connection connection)
		{
			if (credential == null || !IsExternalSource(connection))
			{
				return null;
			}

			return new ExternalAccount
			{
				Source = CredentialTypeManager.Find(connection),
				UserName = credential.UserName,
			};
		}
	}
}
