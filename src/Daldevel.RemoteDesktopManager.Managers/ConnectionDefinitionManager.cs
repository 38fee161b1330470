using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ConnectionDefinitionManager
	{
		private static readonly HashSet<ConnectionType> groupTypes = new HashSet<ConnectionType>
		{
			ConnectionType.Group, ConnectionType.GroupRoot, ConnectionType.GroupTemplate, ConnectionType.RibbonTemplateGroup,
			ConnectionType.CredentialFolder, ConnectionType.ManagedFolder, ConnectionType.PublicFolder,
			ConnectionType.RDMRootGroup, ConnectionType.RDMUserGroup, ConnectionType.Root,
		};

		private static readonly HashSet<ConnectionType> credentialTypes = new HashSet<ConnectionType>
		{
			ConnectionType.Credential, ConnectionType.CredentialEntry, ConnectionType.CredentialDataEntry, ConnectionType.CredentialReference,
		};

		private static readonly HashSet<ConnectionType> dataEntryTypes = new HashSet<ConnectionType>
		{
			ConnectionType.DataEntry, ConnectionType.DataEntryForm, ConnectionType.SecureNote, ConnectionType.SoftwareLicense,
		};

		private static readonly HashSet<ConnectionType> sessionScriptToolTypes = new HashSet<ConnectionType>
		{
			ConnectionType.SessionTool, ConnectionType.SessionToolEmbedded, ConnectionType.Macro, ConnectionType.MacroMac,
			ConnectionType.MacroSession, ConnectionType.MetaMacroSession,
		};

		private static readonly HashSet<ConnectionType> vpnTypes = new HashSet<ConnectionType>
		{
			ConnectionType.VPN, ConnectionType.SonicWall,
		};

		/// <summary>Entries that open nothing themselves: lists, reports, descriptions and data sources.</summary>
		private static readonly HashSet<ConnectionType> otherTypes = new HashSet<ConnectionType>
		{
			ConnectionType.Contact, ConnectionType.Document, ConnectionType.ApplicationTool, ConnectionType.PlayList,
			ConnectionType.InventoryReport, ConnectionType.MetaInformation, ConnectionType.Info, ConnectionType.Template,
			ConnectionType.DataSource, ConnectionType.Sync, ConnectionType.SessionEvent, ConnectionType.UseDefaultScript,
			ConnectionType.StatusConnected,
		};

		/// <summary>The default vault of a data source (the one of the entries without a vault).</summary>
		public static Guid DefaultRepositoryID => RepositoryManager.GlobalRepositoryID;

		// A template is counted as the kind of entry it makes only when the caller asks for templates too.
		private static bool Is(Connection connection, bool includeTemplates, Func<ConnectionType, bool> kind)
		{
			if (connection == null)
				return false;

			if (!includeTemplates && (connection.IsTemplate || connection.SharedTemplate))
				return false;

			return kind(connection.ConnectionType);
		}

		public static bool IsGroupType(Connection connection, bool includeTemplates = false)
		{
			return Is(connection, includeTemplates, groupTypes.Contains);
		}

		public static bool IsCredentialType(Connection connection, bool includeTemplates = false)
		{
			return Is(connection, includeTemplates, credentialTypes.Contains);
		}

		public static bool IsDataEntryType(Connection connection, bool includeTemplates = false)
		{
			return Is(connection, includeTemplates, dataEntryTypes.Contains);
		}

		public static bool IsContactType(Connection connection, bool includeTemplates = false)
		{
			return Is(connection, includeTemplates, type => type == ConnectionType.Contact);
		}

		public static bool IsDocumentType(Connection connection, bool includeTemplates = false)
		{
			return Is(connection, includeTemplates, type => type == ConnectionType.Document);
		}

		public static bool IsVPNType(Connection connection, bool includeTemplates = false)
		{
			return Is(connection, includeTemplates, vpnTypes.Contains);
		}

		public static bool IsSessionScriptToolType(Connection connection, bool includeTemplates = false)
		{
			return Is(connection, includeTemplates, sessionScriptToolTypes.Contains);
		}

		public static bool IsApplicationTool(Connection connection, bool includeTemplates = false)
		{
			return Is(connection, includeTemplates, type => type == ConnectionType.ApplicationTool);
		}

		/// <summary>An entry that opens a remote session (every type that is none of the other kinds).</summary>
		public static bool IsSessionType(Connection connection, bool includeTemplates = false)
		{
			return Is(connection, includeTemplates, type => !groupTypes.Contains(type) && !credentialTypes.Contains(type) && !dataEntryTypes.Contains(type)
				&& !sessionScriptToolTypes.Contains(type) && !vpnTypes.Contains(type) && !otherTypes.Contains(type));
		}
	}
}
