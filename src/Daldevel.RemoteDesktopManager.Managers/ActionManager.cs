/*
 * Implements UI-driven actions on connection entries: adding them (directly, from templates, as
 * sub-connections or from import), favorites, log comments, credential browsing, master key
 * changes, update checks and check-in, plus a set of Can* predicates that decide whether copy,
 * edit and view commands apply to a selection. Most actions follow one pattern: run a sheet
 * through DialogHelper.RunSheetForController, stop unless the dialog result allows going on, write
 * through ConnectionManager or a Kernel service, then refresh the main view. AddEntry drives
 * AddConnection and AddSubConnection, which finish with RefreshAfterAdd when asked to. The state
 * kept here is the two static closing flags and one notification sound loaded when the type
 * initializes.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		private static bool canClose;

		private static bool isClosing;

		/// <summary>
		/// Loaded once, by the name held in the string table, when the class is first used; all
		/// members share this one instance.
		/// </summary>
		private static readonly NSSound notificationSound = NSSound.FromName(StringTable.Get(96781));

		public static bool CanClose
		{
			get
			{
				return ActionManager.canClose;
			}
			set
			{
				ActionManager.canClose = value;
			}
		}

		private static bool IsClosing
		{
			get
			{
				return ActionManager.isClosing;
			}
			set
			{
				ActionManager.isClosing = value;
			}
		}

		/// <summary>
		/// Returns true only when something was added; a null connection or an unsupported type
		/// gives false with no dialog shown. For templates the template itself is never added, only
		/// instances built from its TemplateGroup items.
		/// </summary>
		public static bool AddConnection(Connection connection, bool refresh, bool prompt = true, bool isInBatch = false)
		{
			if (connection == null)
			{
				return false;
			}
			if (!ActionManager.CheckTypeSupported(connection.ConnectionType))
			{
				return false;
			}
			if (connection.ConnectionType == ConnectionType.Template || connection.ConnectionType == ConnectionType.GroupTemplate)
			{
				// The template's root group is the part of the first TemplateGroup item's group
				// before the first occurrence of the separator from the string table; an empty
				// TemplateGroup would throw on the [0] index.
				string templateRootGroup = connection.TemplateGroup[0].Group.Split(new string[] { StringTable.Get(17055) }, StringSplitOptions.None)[0];
				AddFromTemplateGroupViewController controller = new AddFromTemplateGroupViewController(connection.TemplateName, templateRootGroup);
				// The sheet asks for the group name that replaces the template's root group;
				// anything but OK adds nothing.
				if (DialogHelper.RunSheetForController(controller) != System.Windows.Forms.DialogResult.OK)
				{
					return false;
				}
				string groupName = controller.GroupName;
				foreach (Connection templateConnection in connection.TemplateGroup)
				{
					// Each template item is cloned, so the instance gets its own group and
					// initialization while the template item is left alone.
					Connection instance = templateConnection.Clone(false, true);
					string newRootGroup = groupName;
					// With no root, the new group name is merged in front of the item's group;
					// otherwise only the first occurrence of the root is replaced. Example: root
					// "Lab", item group starting with "Lab", new name "Prod" gives the same group
					// starting with "Prod".
					instance.Group = templateRootGroup.Length == 0 ? GroupTypeDescriptor.Merge(newRootGroup, instance.Group) : StringUtils.ReplaceFirst(instance.Group, templateRootGroup, newRootGroup);
					// The rebuilt group is then merged under the group of the selected template
					// entry.
					instance.Group = GroupTypeDescriptor.Merge(connection.Group, instance.Group);
					TemplateManager.InitializeTemplateInstance(instance);
					// Each instance is added with refresh false, so the view is refreshed once
					// after the loop and not once per item.
					ConnectionManager.AddConnection(ConnectionManager.DataSource, instance, false);
				}
				if (refresh)
				{
					ActionManager.RefreshAfterAdd(connection);
				}
				return true;
			}
			if (prompt)
			{
				// IsPrivate follows the current private mode only when the editor is shown;
				// without prompting, the caller's value is kept.
				connection.IsPrivate = PrivateConnectionManager.IsCurrent;
				using (BaseConnectionViewController baseConnectionViewController = ViewControllerFactories.ConnectionView.CreateController(connection))
				{
					using (ConnectionHostViewController connectionHostViewController = new ConnectionHostViewController(baseConnectionViewController, connection, ConnectionOverrideMode.Merge, ConnectionEditMode.AddNew, true))
					{
						connectionHostViewController.ShowSidebar = true;
						// Any result other than OK leaves the data source untouched; both
						// controllers are disposed on every path by the using blocks.
						if (DialogHelper.RunSheetForController(connectionHostViewController) != System.Windows.Forms.DialogResult.OK)
						{
							return false;
						}
					}
				}
			}
			ConnectionManager.AddConnection(ConnectionManager.DataSource, connection, false);
			if (refresh)
			{
				ActionManager.RefreshAfterAdd(connection);
			}
			return true;
		}

		/// <summary>
		/// NewAndConnect is handed off completely to AddEntryAndConnect; the other modes share the
		/// flow below.
		/// </summary>
		public static void AddEntry(IConnectionSource source, AddConnectionType addType = AddConnectionType.New)
		{
			if (addType == AddConnectionType.NewAndConnect)
			{
				ActionManager.AddEntryAndConnect(source);
				return;
			}
			bool addAsChild = false;
			Connection connection = source.CurrentConnection;
			string group = source.CurrentGroup;
			// The new-or-child question is only asked when the selection can take children and the
			// mode is neither DuplicateAsChild nor ImportOnly. A result of None keeps a normal
			// top-level add, OK switches to child mode, and any other result cancels the whole
			// add.
			if (ActionManager.CanAddChild(source) && addType != AddConnectionType.DuplicateAsChild && addType != AddConnectionType.ImportOnly)
			{
				NewItemTypeSelectionViewController newItemTypeSelectionViewController = new NewItemTypeSelectionViewController()
				{
					CurrentConnectionName = connection.NameExpanded
				};
				System.Windows.Forms.DialogResult dialogResult = DialogHelper.RunSheetForController(newItemTypeSelectionViewController);
				if (dialogResult != System.Windows.Forms.DialogResult.None)
				{
					if (dialogResult == System.Windows.Forms.DialogResult.OK)
					{
						addAsChild = true;
					}
					else
					{
						return;
					}
				}
			}
			// Document types can only be loaded outside private connection mode; AddOnly and the
			// import flag are forwarded to the selection view.
			AddConnectionViewController addConnectionViewController = new AddConnectionViewController(new ConnectionItemListViewModel()
			{
				ImportOnly = (addType == AddConnectionType.ImportOnly),
				IsChild = addAsChild,
				CanLoadDocumentTypes = !Kernel.PrivateConnectionService.IsCurrent,
				AddOnly = true
			});
			if (DialogHelper.RunSheetForController(addConnectionViewController) == System.Windows.Forms.DialogResult.Cancel)
			{
				return;
			}
			bool cancelled = false;
			// GetList is called again on each of the AddBatch passes; a null or empty list ends
			// the method at once, without the list-changed notification at the end.
			for (int i = 0; i < addConnectionViewController.AddBatch; i++)
			{
				Connection[] list = addConnectionViewController.GetList();
				if (ArrayUtils.IsNullOrEmpty(list))
				{
					return;
				}
				Connection[] connectionArray = list;
				for (int j = 0; j < connectionArray.Length; j++)
				{
					Connection newConnection = connectionArray[j];
					// In child mode only the first new connection is used: it goes under the
					// selected connection and the method returns, skipping the rest of the list
					// and NotifyCurrentConnectionListChanged.
					if (addAsChild)
					{
						ActionManager.AddSubConnection(connection, newConnection, true);
						return;
					}
					else
					{
						// A connection with no group takes the group that was selected when
						// AddEntry began.
						if (string.IsNullOrEmpty(newConnection.Group))
						{
							newConnection.Group = group;
						}
						ActionManager.PrepareAddConnection(source, newConnection);
						// Each connection passes through AddConnection with prompting, so one
						// editor sheet is shown per connection. Example: AddBatch 3 and two
						// connections per list allow up to six sheets; cancelling the fourth stops
						// both loops.
						if (!ActionManager.AddConnection(newConnection, true, true, addConnectionViewController.AddBatch > 1))
						{
							cancelled = true;
							break;
						}
					}
				}
				if (cancelled)
				{
					break;
				}
			}
			source.NotifyCurrentConnectionListChanged();
		}

		public static void AddFromImport(IConnectionSource source)
		{
			ActionManager.AddEntry(source, AddConnectionType.ImportOnly);
		}

		public static void AddLogComment()
		{
			// Uses the main form's current connection; when none is selected, no dialog is shown.
			Connection currentConnection = ((IConnectionSource)MainFormHost.MainForm).CurrentConnection;
			if (currentConnection != null)
			{
				ConnectionLogCommentViewController connectionLogCommentViewController = new ConnectionLogCommentViewController();
				// Both dates in the dialog start at the current local time.
				connectionLogCommentViewController.LoadDataInControls(currentConnection.NameFormatted, DateTime.Now, DateTime.Now);
				// Any result other than Cancel writes the comment to the data source log.
				if (DialogHelper.RunSheetForController(connectionLogCommentViewController) != System.Windows.Forms.DialogResult.Cancel)
				{
					// Start time is stored both as local and as UTC time; end times are only set
					// when the dialog reports an end date.
					LogConnectionCommentInfo logConnectionCommentInfo = new LogConnectionCommentInfo(currentConnection, Kernel.DataSourceService.DataSourceID, currentConnection.RepositoryID, connectionLogCommentViewController.Message)
					{
						StartDateTime = connectionLogCommentViewController.StartDate.ToDateTime(),
						StartDateTimeUtc = connectionLogCommentViewController.StartDate.ToDateTimeUtc()
					};
					if (connectionLogCommentViewController.HasEndDate)
					{
						logConnectionCommentInfo.EndDateTime = new DateTime?(connectionLogCommentViewController.EndDate.ToDateTime());
						logConnectionCommentInfo.EndDateTimeUtc = new DateTime?(connectionLogCommentViewController.EndDate.ToDateTimeUtc());
					}
					logConnectionCommentInfo.Comment = connectionLogCommentViewController.Notes;
					Kernel.ConnectionService.DataSource.Log.LogConnectionComment(logConnectionCommentInfo);
				}
			}
		}

		/// <summary>
		/// Returns true only when the child was added. An expired data source skips the editor and
		/// returns whatever the license view reports instead.
		/// </summary>
		public static bool AddSubConnection(Connection parent, Connection connection, bool refresh)
		{
			if (connection == null)
			{
				return false;
			}
			if (ConnectionManager.DataSource.IsExpired)
			{
				return MainFormHost.ShowUpdateDataSourceLicenseView();
			}
			// Parent is assigned before the editor is built, so the editor already sees the
			// connection as a child.
			connection.Parent = parent;
			using (BaseConnectionViewController baseConnectionViewController = ViewControllerFactories.ConnectionView.CreateController(connection))
			{
				using (ConnectionHostViewController connectionHostViewController = new ConnectionHostViewController(baseConnectionViewController, connection, ConnectionOverrideMode.Merge, ConnectionEditMode.AllowAddNew, true))
				{
					connectionHostViewController.ShowSidebar = true;
					if (DialogHelper.RunSheetForController(connectionHostViewController) == System.Windows.Forms.DialogResult.Cancel)
					{
						return false;
					}
					else
					{
						// The child is stored by adding it to the parent and saving the parent to
						// all data sources; the child is not saved by itself.
						parent.AddChild(connection);
						ConnectionManager.SaveConnection(ConnectionManager.DataSource, parent, null, ConnectionDataSourceDestination.AllDataSource, true);
						if (refresh)
						{
							ActionManager.RefreshAfterAdd(connection);
						}
						return true;
					}
				}
			}
		}

		public static void AddToLocalFavorite(IConnectionSource source)
		{
			// Does nothing while offline or when nothing is selected.
			if (OfflineManager.IsOffline)
			{
				return;
			}
			if (source == null || source.CurrentConnection == null)
			{
				return;
			}
			string empty = string.Empty;
			// The folder picker appears only with more than one folder; otherwise string.Empty is
			// passed as the folder name.
			if (FavoriteManager.Folders.Length > 1)
			{
				SelectFavoriteFolderViewController selectFavoriteFolderViewController = new SelectFavoriteFolderViewController();
				if (DialogHelper.RunSheetForController(selectFavoriteFolderViewController) != System.Windows.Forms.DialogResult.OK)
				{
					return;
				}
				empty = selectFavoriteFolderViewController.FolderName;
			}
			// Every selected connection is added, not only the current one, and each has its
			// favorite status cleared after being added.
			foreach (Connection currentConnection in source.CurrentConnections)
			{
				FavoriteManager.AddToFavorite(currentConnection, empty);
				currentConnection.ClearFavoriteStatus();
			}
			// The source view is refreshed first, then the main form reloads the whole connection
			// view.
			source.RefreshView(false);
			((IMainForm)MainFormHost.MainForm).LoadAllConnectionView(true);
		}

		public static void BeginRename(IConnectionSource source)
		{
			if (source == null)
			{
				return;
			}
			source.BeginRename();
		}

		/// <summary>
		/// With no list passed, every connection that has credential content is offered. Each
		/// candidate is replaced by what GetCredentialConnection returns before being shown.
		/// </summary>
		public static Connection BrowseCredentials(Connection[] connections = null)
		{
			if (connections == null)
			{
				connections = ConnectionManager.FindConnections(ConnectionContent.Credentials);
			}
			if (connections != null)
			{
				connections = (
					from connectionCredential in connections
					select connectionCredential.GetCredentialConnection()).ToArray<Connection>();
			}
			CredentialSelectionViewController credentialSelectionViewController = new CredentialSelectionViewController()
			{
				Credentials = connections
			};
			if (DialogHelper.RunSheetForController(credentialSelectionViewController) == System.Windows.Forms.DialogResult.Cancel)
			{
				return null;
			}
			else
			{
				// Cancel, no selection, or a node with no child returns null.
				TreeListNode selectedNode = credentialSelectionViewController.SelectedNode;
				if (selectedNode == null)
				{
					return null;
				}
				// A non-leaf selection is followed down through first children to a leaf. Example:
				// a group node whose children are A and B yields A.
				while (!selectedNode.Leaf)
				{
					selectedNode = selectedNode.Nodes.Nodes[0] as TreeListNode;
					if (selectedNode == null)
					{
						return null;
					}
				}
				// Returns null when the leaf's Tag is not a Connection.
				return selectedNode.Tag as Connection;
			}
		}

		public static void BrowseHelpTypingMacro()
		{
			TrackingManager.OpenUrl(StringTable.Get(95979));
		}

		public static bool CanAddChild(IConnectionSource source)
		{
			// Needs a source, sub-connection support and edit rights; the edit check blocks on the
			// task's Result.
			if (source == null || !SubConnectionManager.IsSupported || !SecurityManager.CanEdit(source.CurrentConnection).Result)
			{
				return false;
			}
			if (source.IsGroupSelected || source.IsConnectionRootSelected || source.CurrentConnection == null)
			{
				return false;
			}
			// The selected connection must be a session, data entry, contact or session script
			// tool for a child to be added.
			if (!ConnectionDefinitionManager.IsSessionType(source.CurrentConnection, true) && !ConnectionDefinitionManager.IsDataEntryType(source.CurrentConnection, true) && !ConnectionDefinitionManager.IsContactType(source.CurrentConnection, true) && !ConnectionDefinitionManager.IsSessionScriptToolType(source.CurrentConnection, true))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Needs a supported type that builds connection strings; when the connection forbids the
		/// clipboard, the reveal-password permission decides instead.
		/// </summary>
		public static bool CanCopyConnectionString(Connection currentConnection)
		{
			if (currentConnection == null)
			{
				return false;
			}
			if (!Kernel.ConnectionTypeService.IsSupported(currentConnection) || !Kernel.ConnectionTypeService.SupportConnectionString(currentConnection))
			{
				return false;
			}
			if (!currentConnection.AllowClipboard)
			{
				return SecurityManager.AllowRevealPassword(currentConnection, false);
			}
			return true;
		}

		/// <summary>
		/// External repository entries, unsupported types and credential types without copy support
		/// are refused first.
		/// </summary>
		public static bool CanCopyDomain(Connection currentConnection)
		{
			if (currentConnection == null || currentConnection.IsExternalRepository)
			{
				return false;
			}
			if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
			{
				return false;
			}
			CredentialResolverConnectionTypeDescriptor credentialResolverConnectionTypeDescriptor = Kernel.CredentialTypeService.Find(currentConnection);
			if (credentialResolverConnectionTypeDescriptor != null && !credentialResolverConnectionTypeDescriptor.SupportCopyCredentials)
			{
				return false;
			}
			// A data entry qualifies when either its domain or its web domain is filled.
			if (currentConnection.ConnectionType == ConnectionType.DataEntry)
			{
				if (string.IsNullOrEmpty(currentConnection.DataEntry.Domain) && string.IsNullOrEmpty(currentConnection.DataEntry.WebDomain))
				{
					return false;
				}
				return true;
			}
			// For Firebird, MSSQL and credential entries, copying is refused only when clipboard
			// use, edit rights and password viewing are all denied; every other type is allowed.
			if ((currentConnection.ConnectionType == ConnectionType.Firebird || currentConnection.ConnectionType == ConnectionType.MSSQL || currentConnection.ConnectionType == ConnectionType.Credential) && !currentConnection.AllowClipboard && !SecurityManager.CanEdit(currentConnection).Result && !SecurityManager.CanViewPassword(currentConnection))
			{
				return false;
			}
			return true;
		}

		public static bool CanCopyHostName(Connection[] currentConnections)
		{
			if (currentConnections == null)
			{
				return false;
			}
			// Data entries, credentials, groups and contacts leave the result as it is; every
			// other connection overwrites it, so the last such connection decides. Example: a
			// local then an external session gives false, the reverse order gives true; an empty
			// array gives false.
			bool canCopy = false;
			Connection[] connectionArray = currentConnections;
			for (int i = 0; i < connectionArray.Length; i++)
			{
				Connection connection = connectionArray[i];
				if (connection.ConnectionType != ConnectionType.DataEntry && connection.ConnectionType != ConnectionType.Credential && connection.ConnectionType != ConnectionType.Group && connection.ConnectionType != ConnectionType.Contact)
				{
					canCopy = !connection.IsExternalRepository;
				}
			}
			return canCopy;
		}

		/// <summary>
		/// Same opening checks as CanCopyDomain; data entries then get per-kind password rules,
		/// other types need clipboard use or password viewing.
		/// </summary>
		public static bool CanCopyPassword(Connection currentConnection)
		{
			if (currentConnection == null || currentConnection.IsExternalRepository)
			{
				return false;
			}
			if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
			{
				return false;
			}
			CredentialResolverConnectionTypeDescriptor credentialResolverConnectionTypeDescriptor = Kernel.CredentialTypeService.Find(currentConnection);
			if (credentialResolverConnectionTypeDescriptor != null && !credentialResolverConnectionTypeDescriptor.SupportCopyCredentials)
			{
				return false;
			}
			if (currentConnection.ConnectionType == ConnectionType.DataEntry)
			{
				DataEntryConnection dataEntry = currentConnection.DataEntry;
				// A denied role check is logged at debug level and refuses every kind of data
				// entry.
				if (!Kernel.SecurityRoleService.CanViewPassword(currentConnection))
				{
					Kernel.LogService.LogDebug(StringTable.Get(96127), DebugLevel.Debug);
					return false;
				}
				// Windows entries pass with the view-password right, else when a web password
				// exists; an administrator-only web password also requires an administrator.
				if (dataEntry.HasType(DataEntryConnectionType.Windows))
				{
					if (SecurityManager.CanViewPassword(currentConnection))
					{
						return true;
					}
					if (!string.IsNullOrEmpty(dataEntry.WebPassword))
					{
						if (dataEntry.WebPasswordForAdministrator)
						{
							return SecurityManager.IsAdministrator;
						}
						return true;
					}
					return false;
				}
				// Email is tested before Wifi, so an entry with both kinds is judged only on its
				// three mail passwords.
				if (dataEntry.HasType(DataEntryConnectionType.Email) || dataEntry.HasType(DataEntryConnectionType.Wifi))
				{
					if (dataEntry.HasType(DataEntryConnectionType.Email))
					{
						if (string.IsNullOrEmpty(dataEntry.EmailPOP3Password) && string.IsNullOrEmpty(dataEntry.EmailIMAPPassword) && string.IsNullOrEmpty(dataEntry.EmailSMTPPassword))
						{
							return false;
						}
						return true;
					}
					if (!dataEntry.HasType(DataEntryConnectionType.Wifi))
					{
						return false;
					}
					if (string.IsNullOrEmpty(dataEntry.WifiWirelessNetworkPassword) && string.IsNullOrEmpty(dataEntry.WifiBaseStationPassword))
					{
						return false;
					}
					return true;
				}
				// Any other data entry kind uses the general password field with the same
				// administrator-only rule.
				if (SecurityManager.CanViewPassword(currentConnection))
				{
					return true;
				}
				if (!string.IsNullOrEmpty(dataEntry.Password))
				{
					if (dataEntry.PasswordForAdministrator)
					{
						return SecurityManager.IsAdministrator;
					}
					return true;
				}
				return false;
			}
			if (currentConnection.AllowClipboard)
			{
				return true;
			}
			return SecurityManager.CanViewPassword(currentConnection);
		}

		/// <summary>
		/// Data entries only qualify as software entries with a non-empty serial; other types
		/// follow the clipboard rule, falling back to reveal-password permission.
		/// </summary>
		public static bool CanCopySerial(Connection currentConnection)
		{
			if (currentConnection == null || currentConnection.IsExternalRepository)
			{
				return false;
			}
			if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
			{
				return false;
			}
			if (currentConnection.ConnectionType == ConnectionType.DataEntry)
			{
				DataEntryConnection dataEntry = currentConnection.DataEntry;
				if (dataEntry.HasType(DataEntryConnectionType.Software))
				{
					return !string.IsNullOrEmpty(dataEntry.SoftwareSerial);
				}
				return false;
			}
			if (!currentConnection.AllowClipboard)
			{
				return SecurityManager.AllowRevealPassword(currentConnection, false);
			}
			return true;
		}

		/// <summary>
		/// Unlike the credential copies, no credential type or permission is checked; only
		/// credentials, groups and contacts are refused.
		/// </summary>
		public static bool CanCopyUrl(Connection currentConnection)
		{
			if (currentConnection == null || currentConnection.IsExternalRepository)
			{
				return false;
			}
			if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
			{
				return false;
			}
			if (currentConnection.ConnectionType == ConnectionType.Credential || currentConnection.ConnectionType == ConnectionType.Group || currentConnection.ConnectionType == ConnectionType.Contact)
			{
				return false;
			}
			return true;
		}

		public static bool CanCopyUserName(Connection currentConnection)
		{
			if (currentConnection == null || currentConnection.IsExternalRepository)
			{
				return false;
			}
			if (!Kernel.ConnectionTypeService.IsSupported(currentConnection))
			{
				return false;
			}
			CredentialResolverConnectionTypeDescriptor credentialResolverConnectionTypeDescriptor = Kernel.CredentialTypeService.Find(currentConnection);
			if (credentialResolverConnectionTypeDescriptor != null && !credentialResolverConnectionTypeDescriptor.SupportCopyCredentials)
			{
				return false;
			}
			// Checked in order Windows, Database, Email, so an entry with several kinds is judged
			// by the first match. Example: Windows plus Database depends only on WebUserName.
			if (currentConnection.ConnectionType == ConnectionType.DataEntry)
			{
				DataEntryConnection dataEntry = currentConnection.DataEntry;
				if (dataEntry.HasType(DataEntryConnectionType.Windows))
				{
					return !string.IsNullOrEmpty(dataEntry.WebUserName);
				}
				if (dataEntry.HasType(DataEntryConnectionType.Database))
				{
					return !string.IsNullOrEmpty(dataEntry.UserName);
				}
				if (!dataEntry.HasType(DataEntryConnectionType.Email))
				{
					return false;
				}
				return !string.IsNullOrEmpty(dataEntry.Email);
			}
			if ((currentConnection.ConnectionType == ConnectionType.Firebird || currentConnection.ConnectionType == ConnectionType.MSSQL || currentConnection.ConnectionType == ConnectionType.Credential) && !currentConnection.AllowClipboard && !SecurityManager.CanEdit(currentConnection).Result && !SecurityManager.CanViewPassword(currentConnection))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Requires a local entry, edit permission from SecurityManager, and an online or writable
		/// offline state.
		/// </summary>
		public static bool CanEdit(Connection connection)
		{
			if (connection == null || connection.IsExternalRepository)
			{
				return false;
			}
			if (!SecurityManager.EnableEdit(connection))
			{
				return false;
			}
			return OfflineManager.IsOnlineOrWritableOffline;
		}

		/// <summary>
		/// Follows CanCopyPassword but uses the manager classes, skips the supported-type and
		/// clipboard checks, and treats data entries that are neither Windows, Database, Email nor
		/// Wifi as having no viewable password.
		/// </summary>
		public static bool CanViewPassword(Connection currentConnection)
		{
			if (currentConnection == null || currentConnection.IsExternalRepository)
			{
				return false;
			}
			CredentialResolverConnectionTypeDescriptor credentialResolverConnectionTypeDescriptor = CredentialTypeManager.Find(currentConnection);
			if (credentialResolverConnectionTypeDescriptor != null && !credentialResolverConnectionTypeDescriptor.SupportCopyCredentials)
			{
				return false;
			}
			if (currentConnection.ConnectionType == ConnectionType.DataEntry)
			{
				DataEntryConnection dataEntry = currentConnection.DataEntry;
				if (!SecurityRoleManager.CanViewPassword(currentConnection))
				{
					LogManager.LogDebug(StringTable.Get(96127), DebugLevel.Debug, false);
					return false;
				}
				if (dataEntry.HasType(DataEntryConnectionType.Windows))
				{
					if (SecurityManager.CanViewPassword(currentConnection))
					{
						return true;
					}
					if (!string.IsNullOrEmpty(dataEntry.WebPassword))
					{
						if (dataEntry.WebPasswordForAdministrator)
						{
							return SecurityManager.IsAdministrator;
						}
						return true;
					}
					return false;
				}
				// Only Database entries reach the general password check; Email is tested before
				// Wifi, as in CanCopyPassword.
				if (!dataEntry.HasType(DataEntryConnectionType.Database))
				{
					if (dataEntry.HasType(DataEntryConnectionType.Email))
					{
						if (string.IsNullOrEmpty(dataEntry.EmailPOP3Password) && string.IsNullOrEmpty(dataEntry.EmailIMAPPassword) && string.IsNullOrEmpty(dataEntry.EmailSMTPPassword))
						{
							return false;
						}
						return true;
					}
					if (!dataEntry.HasType(DataEntryConnectionType.Wifi))
					{
						return false;
					}
					if (string.IsNullOrEmpty(dataEntry.WifiWirelessNetworkPassword) && string.IsNullOrEmpty(dataEntry.WifiBaseStationPassword))
					{
						return false;
					}
					return true;
				}
				if (SecurityManager.CanViewPassword(currentConnection))
				{
					return true;
				}
				if (!string.IsNullOrEmpty(dataEntry.Password))
				{
					if (dataEntry.PasswordForAdministrator)
					{
						return SecurityManager.IsAdministrator;
					}
					return true;
				}
				return false;
			}
			return SecurityManager.CanViewPassword(currentConnection);
		}

		public static bool CanViewPasswordHistory(Connection connection)
		{
			if (connection == null || connection.IsExternalRepository)
			{
				return false;
			}
			// Refused when no data source settings exist or password history is disabled.
			if (ConnectionManager.DataSourceSettings == null || ConnectionManager.DataSourceSettings.PasswordHistory == PasswordHistoryHandlingMode.Disabled)
			{
				return false;
			}
			// Entries that point to another credential entry, and groups, have no own history.
			if (!string.IsNullOrEmpty(connection.CredentialConnectionID) || connection.ConnectionType == ConnectionType.Group)
			{
				return false;
			}
			// Credential entries only qualify when they ask or prompt for credentials.
			if (connection.ConnectionType == ConnectionType.Credential && connection.Credentials.CredentialType != CredentialResolverConnectionType.AskCredentials && connection.Credentials.CredentialType != CredentialResolverConnectionType.PromptForPassword)
			{
				return false;
			}
			// Private entries skip the role check.
			if (connection.IsPrivate)
			{
				return true;
			}
			return SecurityRoleManager.CanViewPasswordHistory(connection);
		}

		public static bool ChangeMasterKey()
		{
			// Only XML-based data sources have a master key here; any other source returns false
			// without a dialog.
			BaseXmlConnectionDataSource dataSource = ConnectionManager.DataSource as BaseXmlConnectionDataSource;
			if (dataSource == null)
			{
				return false;
			}
			XmlDataSourceChangeMasterKeyViewController xmlDataSourceChangeMasterKeyViewController = new XmlDataSourceChangeMasterKeyViewController();
			if (DialogHelper.RunSheetForController(xmlDataSourceChangeMasterKeyViewController) != System.Windows.Forms.DialogResult.Cancel)
			{
				// The old key is kept in OldMasterKey while SaveConnection runs with the new key
				// set, and is cleared only afterwards; changing this order would save without the
				// previous key available.
				dataSource.OldMasterKey = dataSource.MasterKey;
				dataSource.MasterKey = StringUtils.ToSecureString(xmlDataSourceChangeMasterKeyViewController.MasterKey);
				// When the data source does not prompt for it, the new key is also kept as a plain
				// string in MasterKeyPassword before options are saved.
				if (!dataSource.PromptForMasterKeyPassword)
				{
					dataSource.MasterKeyPassword = StringUtils.FromSecureString(dataSource.MasterKey);
				}
				dataSource.SaveConnection(null);
				dataSource.OldMasterKey = null;
				OptionManager.SaveOptions(false);
				((IMainForm)MainFormHost.MainForm).SetControlStates();
				return true;
			}
			return false;
		}

		public static void CheckForUpdate(bool redirect)
		{
			// Without redirect, an update check is started and not awaited.
			if (!redirect)
			{
				Kernel.UpdateService.CheckForUpdateAsync();
				return;
			}
			else
			{
				try
				{
					// With redirect, the download page opens with the update campaign; any
					// exception from opening it is discarded.
					TrackingManager.OpenUrl(ApplicationManager.Descriptor.WebSiteDownload, TrackingManager.CampaignCheckUpdate);
				}
				catch
				{
				}
				return;
			}
		}

		/// <summary>
		/// Does nothing without a source or without connection state support.
		/// </summary>
		public static void CheckIn(IConnectionSource source)
		{
			if (source == null)
			{
				return;
			}
			if (!ConnectionStateManager.IsSupported)
			{
				return;
			}
			bool checkedIn = false;
			if (source.CurrentConnections.Length != 0)
			{
				Connection[] currentConnections = source.CurrentConnections;
				for (int i = 0; i < currentConnections.Length; i++)
				{
					Connection connection = currentConnections[i];
					// A connection checked out by the current user is always checked in; one
					// checked out by someone else only when the user holds the right to check in
					// others' check-outs and exactly one connection is selected.
					if (!ConnectionStateManager.IsCheckOutFromCurrentUser(connection) && (!SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.AllowCheckInOthersCheckOut) || source.CurrentConnections.Length != 1))
					{
						continue;
					}
					Connection target = connection;
					// Children are checked in through their parent's ID, so two selected children
					// of one parent check that parent in twice.
					if (connection.IsChild)
					{
						target = connection.Parent;
					}
					bool result = Kernel.DataSourceService.DataSource.State.CheckIn(target.ID);
					LogManager.LogConnectionCheckedIn(target);
					checkedIn = true;
				}
			}
			// States, the connection view and the check-out panel are refreshed only when at least
			// one check-in was attempted.
			if (checkedIn)
			{
				ConnectionStateManager.RefreshConnectionStates();
				MainFormHost.LoadAllConnectionView();
				MainFormHost.CheckOutStatePanel.Refresh();
			}
		}
	}
}
