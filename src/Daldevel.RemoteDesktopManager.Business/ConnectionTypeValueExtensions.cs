using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static class ConnectionTypeValueExtensions
	{
		public static ConnectionType ToConnectionType(this object typeValue)
		{
			if (typeValue is ConnectionType)
			{
				return (ConnectionType)typeValue;
			}

			if (typeValue is CredentialResolverConnectionType)
			{
				return ConnectionType.Credential;
			}

			if (typeValue is DataEntryConnectionType)
			{
				return ConnectionType.DataEntry;
			}

			if (typeValue is GroupConnectionType)
			{
				return ConnectionType.Group;
			}

			if (typeValue is ContactConnectionType)
			{
				return ConnectionType.Contact;
			}

			if (typeValue is DocumentConnectionType)
			{
				return ConnectionType.Document;
			}

			if (typeValue is VPNApplication)
			{
				return ConnectionType.VPN;
			}

			if (typeValue is SyncConnectionType)
			{
				return ConnectionType.Sync;
			}

			if (typeValue is SessionToolConnectionType)
			{
				return ConnectionType.SessionTool;
			}

			ConnectionType connectionType;
			if (typeValue != null && Enum.TryParse(typeValue.ToString(), true, out connectionType))
			{
				return connectionType;
			}

			throw new ArgumentException("Not an entry type: " + (typeValue ?? "null"), nameof(typeValue));
		}
	}
}
