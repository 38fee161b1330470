using System;
using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class ConnectionControlStates
	{
		private readonly IConnectionSource source;

		public ConnectionControlStates(IConnectionSource source)
		{
			this.source = source;

			CurrentConnections = (source.CurrentConnections ?? new Connection[0]).Where(c => c != null).ToArray();
			CurrentConnectionsWithGroups = (source.CurrentConnectionsWithGroups ?? new Connection[0]).Where(c => c != null).ToArray();
			CurrentConnection = source.CurrentConnection;
			ConnectionWithGroup = source.CurrentConnectionWithGroup;
			IsGroupSelected = source.IsGroupSelected;
			IsRootSelected = source.IsConnectionRootSelected;

			string[] customClipboards = GetCustomClipboardNames(SingleConnection);
			CustomClipboard1Text = customClipboards.Length > 0 ? customClipboards[0] : null;
			CustomClipboard2Text = customClipboards.Length > 1 ? customClipboards[1] : null;
			CustomClipboard3Text = customClipboards.Length > 2 ? customClipboards[2] : null;
		}

		#region Selection

		public Connection[] CurrentConnections { get; private set; }

		public Connection[] CurrentConnectionsWithGroups { get; private set; }

		public Connection CurrentConnection { get; private set; }

		/// <summary>
		/// The entry the actions apply to (the focused one).
		/// </summary>
		public Connection Connection
		{
			get { return CurrentConnection; }
		}

		public Connection ConnectionWithGroup { get; private set; }

		/// <summary>
		/// The selected entry when exactly one is selected.
		/// </summary>
		public Connection SingleConnection
		{
			get { return IsSingle ? CurrentConnections[0] : null; }
		}

		public bool IsSingle
		{
			get { return CurrentConnections.Length == 1; }
		}

		public bool HasConnection
		{
			get { return CurrentConnection != null; }
		}

		public bool IsGroupSelected { get; private set; }

		public bool IsRootSelected { get; private set; }

		public bool IsChildSelected
		{
			get { return CurrentConnections.Any(c => c.IsChild); }
		}

		public bool IsExternalRepository
		{
			get { return HasConnection && CurrentConnection.IsExternalRepository; }
		}

		#endregion

		#region Kinds

		private bool AllOfType(ConnectionType connectionType)
		{
			return CurrentConnections.Length > 0 && CurrentConnections.All(c => c.ConnectionType == connectionType);
		}

		public bool IsDataEntry
		{
			get { return AllOfType(ConnectionType.DataEntry); }
		}

		public bool IsCredentials
		{
			get { return AllOfType(ConnectionType.Credential); }
		}

		public bool IsContact
		{
			get { return AllOfType(ConnectionType.Contact); }
		}

		public bool IsDocument
		{
			get { return AllOfType(ConnectionType.Document); }
		}

		public bool IsSessionScriptTools
		{
			get { return AllOfType(ConnectionType.SessionTool); }
		}

		public bool IsMacroScriptTool
		{
			get { return IsSingle && SingleConnection.ConnectionType == ConnectionType.SessionTool; }
		}

		/// <summary>
		/// Every selected entry is a session (something that opens a connection to a host).
		/// </summary>
		public bool IsSessionType
		{
			get { return CurrentConnections.Length > 0 && CurrentConnections.All(IsSession); }
		}

		public bool IsSessionTypeOrDocument
		{
			get { return CurrentConnections.Length > 0 && CurrentConnections.All(c => IsSession(c) || c.ConnectionType == ConnectionType.Document); }
		}

		private static bool IsSession(Connection connection)
		{
			switch (connection.ConnectionType)
			{
				case ConnectionType.Group:
				case ConnectionType.DataEntry:
				case ConnectionType.Credential:
				case ConnectionType.Contact:
				case ConnectionType.Document:
				case ConnectionType.SessionTool:
				case ConnectionType.ApplicationTool:
				case ConnectionType.Template:
				case ConnectionType.PlayList:
					return false;
				default:
					return true;
			}
		}

		#endregion

		#region Support

		public bool CurrentConnectionSupported
		{
			get { return CurrentConnections.All(c => ConnectionTypeService.IsSupported(c)); }
		}

		public bool CurrentSelectionSupported
		{
			get { return CurrentConnectionsWithGroups.All(c => ConnectionTypeService.IsSupported(c)); }
		}

		public bool SupportOpen
		{
			get { return CurrentConnections.Any(c => ConnectionTypeManager.SupportOpen(c.ConnectionType, c.ConnectionSubType)); }
		}

		public bool SupportOpenEmbedded
		{
			get { return CurrentConnections.Any(c => ConnectionTypeService.SupportEmbedded(c)); }
		}

		public bool SupportOpenExternal
		{
			get { return CurrentConnections.Any(c => ConnectionTypeService.SupportExternal(c)); }
		}

		public bool SupportLogOff
		{
			get { return CurrentConnections.Any(c => ConnectionTypeService.SupportLogOff(c.ConnectionType, c.ConnectionSubType)); }
		}

		public bool CanCloseConnection
		{
			get { return CurrentConnections.Length > 0 && ConnectionManager.CanCloseConnection(CurrentConnections); }
		}

		/// <summary>
		/// One of the selected entries is open, so it can be logged off.
		/// </summary>
		public bool LogOffEnabled
		{
			get { return CurrentConnections.Any(c => OpenedConnectionManager.IsOpened(c)); }
		}

		public bool IsVPNVisible
		{
			get { return ConnectionWithGroup != null && ConnectionWithGroup.VPN != null && ConnectionWithGroup.VPN.Mode != VPNMode.None; }
		}

		public bool HasOverrideAvailableSelection
		{
			get { return ConnectionWithGroup != null && ConnectionTypeService.SupportUserSettings(ConnectionWithGroup.ConnectionType, ConnectionWithGroup.ConnectionSubType); }
		}

		public bool HasEmbeddedDataInAttachment
		{
			get { return CurrentConnections.Any(c => c.ConnectionType == ConnectionType.Document && !string.IsNullOrEmpty(c.Document.EmbeddedDataID)); }
		}

		/// <summary>
		/// An entry also stands in other folders (shortcuts).
		/// </summary>
		public bool HasCrossDepartmentGroup
		{
			get { return CurrentConnectionsWithGroups.Any(c => c.Groups != null && c.Groups.Length > 1); }
		}

		public bool IsAllowOffline
		{
			get { return CurrentConnectionsWithGroups.All(c => c.Security.AllowOffline == AllowOffline.Read); }
		}

		/// <summary>
		/// In the private vault, the selection may hold what the vault's policy allows.
		/// </summary>
		public bool IsAllowedByPrivateVaultCredentialPolicy
		{
			get { return !PrivateConnectionManager.IsCurrent || !CurrentConnectionsWithGroups.Any(c => c.IsExternalRepository); }
		}

		#endregion

		#region Rights

		public bool CanAdd
		{
			get { return SecurityService.CanAdd(source.CurrentGroupConnection).Result; }
		}

		public bool CanEdit
		{
			get
			{
				Connection connection = ConnectionWithGroup ?? CurrentConnection;
				return connection != null && SecurityService.CanEdit(connection).Result;
			}
		}

		public bool CanEditRoot
		{
			get { return IsRootSelected && RootConnectionService.CanEditRoot; }
		}

		public bool CanCopyUserName
		{
			get { return SingleConnection != null && ActionManager.CanCopyUserName(SingleConnection); }
		}

		public bool CanCopyPassword
		{
			get { return SingleConnection != null && ActionManager.CanCopyPassword(SingleConnection); }
		}

		public bool CanCopyDomain
		{
			get { return SingleConnection != null && ActionManager.CanCopyDomain(SingleConnection); }
		}

		public bool CanCopyUserNameWithGroup
		{
			get { return ConnectionWithGroup != null && ActionManager.CanCopyUserName(ConnectionWithGroup); }
		}

		public bool CanCopyPasswordWithGroup
		{
			get { return ConnectionWithGroup != null && ActionManager.CanCopyPassword(ConnectionWithGroup); }
		}

		public bool CanOpenUrl
		{
			get { return IsDataEntry && IsSingle && !string.IsNullOrEmpty(SingleConnection.DataEntry.Url); }
		}

		public bool CanExecuteDataEntryMacro
		{
			get
			{
				return IsSingle && IsDataEntry
					&& !string.IsNullOrEmpty(SingleConnection.Events.AfterConnectionTypingMacro)
					&& SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DataSourceCanExecuteMacro);
			}
		}

		public bool AllowRemoteTools
		{
			get { return HasConnection && IsSessionType && !string.IsNullOrEmpty(CurrentConnection.Host); }
		}

		public bool AllowInventoryReport
		{
			get { return IsSingle && SecurityRoleService.CanExecuteInventoryReport(SingleConnection); }
		}

		public bool ToolSingleExecuteAreAvailable
		{
			get { return IsSingle && !string.IsNullOrEmpty(SingleConnection.Host); }
		}

		public bool BatchEditEnabled
		{
			get { return CurrentConnections.Length > 0 && CanEdit; }
		}

		public bool BatchEditOpenEnabled
		{
			get { return BatchEditEnabled && CurrentConnections.Any(c => ConnectionTypeService.SupportBatchEdit(c.ConnectionType, c.ConnectionSubType)); }
		}

		#endregion

		#region Check out

		private static bool IsCheckedOut(Connection connection)
		{
			var states = ConnectionStateManager.ConnectionStateInformations;
			return states != null && states.Any(s => s.ConnectionID == connection.ID
				&& (s.State == ConnectionStateType.CheckOut || s.State == ConnectionStateType.CheckedOut));
		}

		public bool ContainsCheckedOut
		{
			get { return CurrentConnectionsWithGroups.Any(IsCheckedOut); }
		}

		public bool ContainsCurrentUserCheckOut
		{
			get { return CurrentConnectionsWithGroups.Any(ConnectionStateManager.IsCheckOutFromCurrentUser); }
		}

		public bool ContainsCheckedOutByOtherUser
		{
			get { return CurrentConnectionsWithGroups.Any(c => IsCheckedOut(c) && !ConnectionStateManager.IsCheckOutFromCurrentUser(c)); }
		}

		public bool IsRequiredCheckOutFulfilled
		{
			get { return CurrentConnections.All(c => !ConnectionStateManager.IsCheckOutRequired(c)); }
		}

		public bool CanCheckOut
		{
			get { return CurrentConnectionsWithGroups.Any(ConnectionStateManager.IsConnetionTypeAllowedForCheckOut); }
		}

		public bool ContainsCheckOutReadyEntry
		{
			get
			{
				return CurrentConnectionsWithGroups.Any(c => ConnectionStateManager.IsConnetionTypeAllowedForCheckOut(c)
					&& c.Security.CheckOutMode != CheckOutMode.Dynamic && !IsCheckedOut(c));
			}
		}

		public bool CanCheckOutChildConnectionManually
		{
			get { return !IsChildSelected || CurrentConnections.All(c => c.Security.CheckOutMode == CheckOutMode.Manual); }
		}

		#endregion

		#region Custom clipboard

		private static string[] GetCustomClipboardNames(Connection connection)
		{
			if (connection == null)
			{
				return new string[0];
			}

			var descriptor = ConnectionTypeManager.Find(connection);
			return descriptor != null ? descriptor.CustomClipboardNames : new string[0];
		}

		public string CustomClipboard1Text { get; private set; }

		public string CustomClipboard2Text { get; private set; }

		public string CustomClipboard3Text { get; private set; }

		public IImage CustomClipboard1LargeImage
		{
			get { return null; }
		}

		public IImage CustomClipboard2LargeImage
		{
			get { return null; }
		}

		public IImage CustomClipboard3LargeImage
		{
			get { return null; }
		}

		#endregion
	}
}
