using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PrivateKeyManager
	{
		/// <summary>
		/// The key of <paramref name="connection"/>: its own when it is a credential (private key) entry,
		/// else the one its terminal settings name, through the linked key entry when there is one.
		/// </summary>
		public static DataPrivateKey ResolvePrivateKey(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			if (connection.ConnectionType == ConnectionType.Credential)
			{
				return FromCredentials(connection.Credentials);
			}

			var terminal = connection.Terminal;
			return ResolvePrivateKey(connection, terminal != null ? terminal.PrivateKeyConnectionID : null);
		}

		/// <summary>
		/// The key of the entry whose ID is <paramref name="privateKeyConnectionID"/>; the key in the terminal settings
		/// of <paramref name="connection"/> when no such entry is given or found.
		/// </summary>
		public static DataPrivateKey ResolvePrivateKey(Connection connection, string privateKeyConnectionID)
		{
			return ResolveLinkedPrivateKey(connection, privateKeyConnectionID, new HashSet<Connection> { connection });
		}

		private static DataPrivateKey ResolveLinkedPrivateKey(Connection connection, string privateKeyConnectionID, HashSet<Connection> visited)
		{
			Guid keyConnectionID;
			if (!string.IsNullOrEmpty(privateKeyConnectionID) && Guid.TryParse(privateKeyConnectionID, out keyConnectionID))
			{
				var keyConnection = ConnectionManager.FindConnection(keyConnectionID);
				if (keyConnection != null && keyConnection != connection && visited.Add(keyConnection))
				{
					if (keyConnection.ConnectionType == ConnectionType.Credential)
					{
						return FromCredentials(keyConnection.Credentials);
					}

					var keyTerminal = keyConnection.Terminal;
					return ResolveLinkedPrivateKey(keyConnection, keyTerminal != null ? keyTerminal.PrivateKeyConnectionID : null, visited);
				}
			}

			if (connection == null || connection.Terminal == null)
			{
				return null;
			}

			return FromTerminal(connection.Terminal);
		}

		private static DataPrivateKey FromCredentials(CredentialsConnection credentials)
		{
			if (credentials == null)
			{
				return null;
			}

			return new DataPrivateKey
			{
				PrivateKeyType = credentials.PrivateKeyType,
				PrivateKeyData = credentials.PrivateKeyData,
				PrivateKeyFileName = credentials.PrivateKeyFileName,
				PrivateKeyPassPhrase = credentials.PrivateKeyPassPhrase,
				PrivateKeyPromptForPassPhrase = credentials.PrivateKeyPromptForPassPhrase,
				PrivateKeyOverrideUsername = credentials.PrivateKeyOverrideUsername
			};
		}

		private static DataPrivateKey FromTerminal(TerminalConnection terminal)
		{
			var type = !string.IsNullOrEmpty(terminal.PrivateKeyData) ? PrivateKeyType.DataFile
				: !string.IsNullOrEmpty(terminal.PrivateKeyFileName) ? PrivateKeyType.File
				: PrivateKeyType.NoKey;

			return new DataPrivateKey
			{
				PrivateKeyType = type,
				PrivateKeyData = terminal.PrivateKeyData,
				PrivateKeyFileName = terminal.PrivateKeyFileName,
				PrivateKeyPassPhrase = terminal.PrivateKeyPassPhrase,
				PrivateKeyPromptForPassPhrase = terminal.PrivateKeyPromptForPassPhrase
			};
		}
	}
}
