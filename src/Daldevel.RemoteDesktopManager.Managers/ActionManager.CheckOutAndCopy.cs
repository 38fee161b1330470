/*
 * Implements the check-in and check-out actions for connections, along with cloning, closing all
 * sessions and copying connection fields to the clipboard. Check-in and check-out first move from
 * a sub-connection to its parent. They then write to the data source's State store, log the
 * change, and refresh ConnectionStateManager, the small state image list and the main connection
 * list. The copy actions share a gate: a CanCopy* permission check, then
 * ConnectionTypeService.IsSupported. After that they send data entries, groups and other types to
 * different Copy* helpers. Many steps can show a prompt through Program.CommandInvoker, and a
 * negative answer ends the action early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using AppKit;
using WebKit;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		/// <summary>
		/// Checks a connection back in; a sub-connection is checked in through its parent. The UI
		/// refresh runs only when a check-in was actually written, so a refused or skipped check-in
		/// leaves the views untouched.
		/// </summary>
		public static void CheckIn(Connection connection, bool isAutomaticCheckIn)
		{
			// Check Parameters
			if (connection == null)
			{
				return;
			}

			if (!ConnectionStateManager.IsSupported)
			{
				return;
			}

			// Management of the check-in
			bool bCheckIn = true;

			// Check-in works on the parent, so lookups and the State.CheckIn call use the parent's
			// ID.
			if (connection.IsChild)
			{
				connection = connection.Parent;
			}

			if (isAutomaticCheckIn)
			{
				// An automatic check-in is suppressed while the connection or any of its
				// sub-connections is still open. For example, closing a parent session while one
				// sub-connection session remains open gives false, and nothing is checked in.
				bCheckIn = !(OpenedConnectionManager.HasOpenedSubConnection(connection) || OpenedConnectionManager.IsOpened(connection));
			}

			bool res = false;
			// A manual check-in leaves bCheckIn true, but the current user must still own the
			// check-out unless they are an administrator.
			if (((ConnectionStateManager.IsCheckOutFromCurrentUser(connection) || SecurityManager.IsAdministrator) && bCheckIn))
			{
				DataSourceService.DataSource.State.CheckIn(connection.ID);
				LogManager.LogConnectionCheckedIn(connection);
				res = true;
			}

			if (res)
			{
				ConnectionStateManager.RefreshConnectionStates();
				FrmMain.Default.UIService.RefreshStateImageSmallList();
				FrmMain.ConnectionListView.Refresh();
			}
		}

		/// <summary>
		/// Runs when a connection closes and makes two independent attempts. The first checks in
		/// the connection itself. The second checks in the connection its credentials are inherited
		/// from, but only if no other opened connection still relies on those credentials.
		/// </summary>
		public static void CheckInAutomaticallyOnClose(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			if (connection.IsChild)
			{
				connection = connection.Parent;
			}

			if (ConnectionStateManager.ConnectionStateInformations != null)
			{
				// Requires a state entry with this connection's ID that allows automatic check-in;
				// if no entry matches, Any returns false and this step is skipped.
				if (ConnectionStateManager.ConnectionStateInformations.Where(ConnectionStateInformation => ConnectionStateInformation.ID == connection.ID).Select(ConnectionStateInformation => ConnectionStateInformation.AllowsAutomaticCheckIn).Any(allowsAutomaticCheckIn => allowsAutomaticCheckIn))
				{
					if (ConnectionStateManager.IsAutomaticCheckOut(connection))
					{
						// CheckIn writes to DataSourceService.DataSource, so only connections
						// belonging to the currently loaded data source are handled.
						if (DataSourceService.DataSource.ID == connection.DataSourceID)
						{
							CheckIn(connection, true);
						}
					}
				}
			}

			// This runs whether or not the first block checked anything in.
			Connection connectionWithCredential = CredentialTypeService.GetInheritedCredentialConnection(connection);


			if (connectionWithCredential != null)
			{
				if (ConnectionStateManager.IsAutomaticCheckOut(connectionWithCredential))
				{
					if (DataSourceService.DataSource.ID == connectionWithCredential.DataSourceID)
					{
						bool lastConnection = true;
						// Scans every opened connection for another one that resolves to the same
						// credential connection. For example, sessions A and B both inherit from
						// credential entry C: closing A finds B, so C stays checked out; closing B
						// when no other user of C remains leaves lastConnection true.
						foreach (OpenedConnection openedConnection in OpenedConnectionManager.OpenedConnections)
						{
							Connection CurrentConnection = ConnectionManager.FindConnection(openedConnection.ConnectionID);
							if (CurrentConnection != null)
							{
								Connection OpenedConncectionWithCredential = CredentialTypeService.GetInheritedCredentialConnection(CurrentConnection);
								if (OpenedConncectionWithCredential != null)
								{
									if (OpenedConncectionWithCredential == connectionWithCredential)
									{
										// The closing connection itself can still be in the opened
										// list, so it is excluded by ID.
										if (openedConnection.ConnectionID != connection.ID)
										{
											// Not the same connection
											// There is another connection using the shared credentials so no check in. 
											lastConnection = false;
										}
									}
								}
							}

						}

						if (lastConnection)
						{
							// CheckIn repeats this ownership test. With isAutomaticCheckIn true it
							// also skips the check-in if the credential connection itself is open.
							if ((ConnectionStateManager.IsCheckOutFromCurrentUser(connectionWithCredential) || SecurityManager.IsAdministrator))
							{
								CheckIn(connectionWithCredential, true);
							}

						}
					}
				}
			}
		}

		/// <summary>
		/// Bulk check-out of the source's selected connections. It filters them to viewable ones,
		/// asks one confirmation if any is a sub-connection, and asks once for a comment and
		/// timeout if any requires it. That comment and expiration are applied to every connection
		/// checked out. The final refresh runs even when nothing was checked out.
		/// </summary>
		public static void CheckOut(IConnectionSource source)
		{
			if (source == null)
			{
				return;
			}

			if (!ConnectionStateManager.IsSupported)
			{
				return;
			}

			var connections = source.CurrentConnections;
			var CurrentConnection = source.CurrentConnection;
			List<Connection> finalConnections = new List<Connection>();

			// first check what connection is allowed to be checked out.
			foreach (var c in connections)
			{
				// The second CanView argument is true only when a root connection exists and is
				// itself viewable.
				if (SecurityRoleManager.CanView(c, RootConnectionManager.HasRootConnection && SecurityRoleManager.CanView(RootConnectionManager.RootConnection, true)))
				{
					finalConnections.Add(c);
				}
			}

			if (finalConnections.Count > 0)
			{
				// One confirmation covers all selected sub-connections; declining it returns
				// before any check-out or refresh.
				if (finalConnections.Where(item => item.IsChild).ToList().Count > 0)
				{
					if (Program.CommandInvoker.Invoke(MsgResources.SelectingASubConnectionForCheckOutWillCheckOutItsParentAndAllOfItsSubConnectionsDoYouWantToContinue, false) != DialogResult.Yes)
					{
						return;
					}
				}

				var forceCommentOnCheckOut = false;
				foreach (var c in finalConnections)
				{
					if (ConnectionStateManager.IsCheckOutCommentRequired(c))
					{
						forceCommentOnCheckOut = true;
						break;
					}
				}

				DateTime? expirationDate = null;
				var comment = string.Empty;

				if (forceCommentOnCheckOut)
				{
					// The settings dialog is built for the source's current connection. If that
					// connection cannot be viewed, a message is shown and the loop below still
					// runs with an empty comment and no expiration.
					if (SecurityRoleManager.CanView(CurrentConnection, RootConnectionManager.HasRootConnection && SecurityRoleManager.CanView(RootConnectionManager.RootConnection, true)))
					{
						using (PromptCheckOutSettingsViewController dlg = new PromptCheckOutSettingsViewController(CurrentConnection))
						{
							if (dlg.ShowDialog() != DialogResult.OK)
							{
								return;
							}

							if (dlg.Timeout > 0)
							{
								// Timeout is in minutes. A Timeout of 30 at 14:00 UTC gives an
								// expiration of 14:30 UTC; zero or less leaves expirationDate
								// null.
								expirationDate = DateTime.UtcNow.AddMinutes(dlg.Timeout);
							}

							comment = dlg.Comment;
						}
					}
					else
					{
						Program.CommandInvoker.Invoke(MsgResources.YouDontHaveTheRightInUserSecurity);
					}
				}

				foreach (var c in finalConnections)
				{
					Connection con = c;
					//check out the parent only
					if (c.IsChild)
					{
						// Two selected children of the same parent both map to that parent. The
						// second pass queries GetCheckOut again and skips the parent if a
						// check-out is found.
						con = c.Parent;
					}

					if (ConnectionStateManager.IsConnetionTypeAllowedForCheckOut(con))
					{
						// if isn't supported then don't try to check out
						if (!(ConnectionStateManager.IsNotSupportedCheckOut(con)))
						{
							// Offline data sources cannot take a check-out; a message naming the
							// connection is shown and the loop moves on to the next one.
							if (con.DataSourceState == DataSourceState.Offline)
							{
								string message = String.Format(Resources.ValidateActionOffline, Resources.CheckOut, con.Name);
								Program.CommandInvoker.Invoke(message);
								continue;
							}

							// if the connection is not already checked out, then check it out
							var checkOut = ConnectionManager.DataSource.State.GetCheckOut(con.ID.ToString(), true);

							if (checkOut == null)
							{
								var needReload = ConnectionManager.DataSource.State.CheckOut(con, comment, expirationDate);
								LogManager.LogConnectionCheckedOut(con, comment, expirationDate);

								// The recently-used list is updated only when a single connection
								// was selected.
								if (finalConnections.Count == 1)
								{
									MRUConnectionManager.Add(con);
								}

							}
						}
					}
				}
			}

			ConnectionStateManager.RefreshConnectionStates();
			FrmMain.Default.UIService.RefreshStateImageSmallList();
			FrmMain.ConnectionListView.Refresh();
		}

		/// <summary>
		/// Single-connection check-out. Unlike the bulk version, declining the sub-connection
		/// prompt throws UserCancelConnectionException, so the calling operation can be abandoned.
		/// Cancelling the comment dialog also throws when check-out is required, and otherwise just
		/// returns without checking out.
		/// </summary>
		public static void CheckOut(Connection connection)
		{
			if (connection == null)
			{
				return;
			}
			if (!SecurityRoleManager.CanView(connection, RootConnectionManager.HasRootConnection && SecurityRoleManager.CanView(RootConnectionManager.RootConnection, true)))
			{
				return;
			}
			if (!ConnectionStateManager.IsSupported)
			{
				return;
			}

			if (!ConnectionStateManager.IsConnetionTypeAllowedForCheckOut(connection) || ConnectionStateManager.IsNotSupportedCheckOut(connection))
			{
				return;
			}

			if (connection.IsChild)
			{
				if (Program.CommandInvoker.Invoke(MsgResources.SelectingASubConnectionForCheckOutWillCheckOutItsParentAndAllOfItsSubConnectionsDoYouWantToContinue, false) != DialogResult.Yes)
				{
					throw new UserCancelConnectionException();
				}

				connection = connection.Parent;
			}

			if (connection.DataSourceState == DataSourceState.Offline)
			{
				string message = String.Format(Resources.ValidateActionOffline, Resources.CheckOut, connection.Name);
				Program.CommandInvoker.Invoke(message);
				return;
			}

			// if the connection is not already checked out, then check it out
			var checkOut = ConnectionManager.DataSource.State.GetCheckOut(connection.ID.ToString(), true);

			string comment = string.Empty;
			DateTime? expirationDate = null;
			if (checkOut == null)
			{

				if (ConnectionStateManager.IsCheckOutCommentRequired(connection))
				{
					using (PromptCheckOutSettingsViewController dlg = new PromptCheckOutSettingsViewController(connection))
					{
						if (dlg.ShowDialog() != DialogResult.OK)
						{
							// A required check-out that the user cancelled throws so the caller
							// stops instead of continuing without a check-out.
							if (ConnectionStateManager.IsCheckOutRequired(connection))
							{
								throw new UserCancelConnectionException();
							}
							return;

						}

						if (dlg.Timeout > 0)
						{
							expirationDate = DateTime.UtcNow.AddMinutes(dlg.Timeout);
						}

						comment = dlg.Comment;
					}

				}
			}

			if (checkOut == null)
			{
				var needReload = ConnectionManager.DataSource.State.CheckOut(connection, comment, expirationDate);
				LogManager.LogConnectionCheckedOut(connection, comment, expirationDate);
			}

			ConnectionStateManager.RefreshConnectionStates();
			FrmMain.Default.UIService.RefreshStateImageSmallList();
			FrmMain.ConnectionListView.Refresh();
		}

		/// <summary>
		/// When the data source is expired, the result is the answer returned by the read-only
		/// message invocation; otherwise the result is true.
		/// </summary>
		public static bool CheckTypeSupported(ConnectionType connectionType)
		{
			if (ConnectionManager.DataSource.IsExpired)
			{
				return Program.CommandInvoker.Invoke(MsgResources.ThisDataSourceIsReadOnlyAndCannotBeModified);
			}

			return true;
		}

		/// <summary>
		/// Clears the offline cache and reports success or failure in a message.
		/// </summary>
		public static void ClearOfflineCache(BaseConnectionDataSource baseConnectionDataSource, Action<string> report = null)
		{
			Program.CommandInvoker.Invoke(OfflineManager.ClearCache(baseConnectionDataSource, report) ? MsgResources.TheOfflineCacheWasSuccessfullyCleared : MsgResources.TheOfflineCacheCouldNotBeCleared);
		}

		/// <summary>
		/// Duplicates a top-level connection and opens the copy in an edit sheet; the copy is added
		/// to the data source only if the sheet returns OK. Without edit rights, the CanEdit result
		/// is shown to the user. Sub-connections are ignored silently.
		/// </summary>
		public static void Clone(IConnectionSource connectionSource)
		{
			if (connectionSource == null)
			{
				return;
			}

			Connection currentConnection = connectionSource.CurrentConnectionWithGroup;
			if (currentConnection == null)
			{
				return;
			}

			if (!ConnectionTypeService.IsSupported(currentConnection))
			{
				return;
			}

			CanSaveResult canEdit = SecurityManager.CanEdit(currentConnection);

			if (!canEdit.Result)
			{
				Program.CommandInvoker.Invoke(canEdit);
				return;
			}

			if (currentConnection.IsChild)
			{
				return;
			}

			bool bWithChildren = false;

			if (currentConnection.Children.Length > 0)
			{
				// The user is asked about sub-connections only when there are any; otherwise the
				// clone is made without children.
				bWithChildren = Program.CommandInvoker.Invoke(MsgResources.DoYouWantToDuplicateTheSubConnections, null, true);
			}

			Connection newConnection = ConnectionManager.CloneConnection(currentConnection, bWithChildren);

			if (newConnection.ConnectionType == ConnectionType.ManagedFolder)
			{
				if (!string.IsNullOrEmpty(newConnection.Group))
				{
					// Get the connection list path right and remove last item, since we will add the next item with good ID
					var con_list = newConnection.Group.Split('\\').ToList();
					con_list.RemoveAt(con_list.Count - 1);
					newConnection.Group = con_list.Count == 0 ? string.Empty : con_list.Aggregate((i, j) => i + '\\' + j);
				}
			}

			// Append copy in Label Name
			newConnection.Name = ConnectionManager.FormatDuplicateConnectionLabel(newConnection.Name);

			using (BaseConnectionViewController dlg = ViewControllerFactories.ConnectionView.CreateController(newConnection))
			{
				using (ConnectionHostViewController parent = new ConnectionHostViewController(dlg, newConnection, ConnectionOverrideMode.Default, ConnectionEditMode.Default, true) as ConnectionHostViewController)
				{
					parent.ShowSidebar = true;

					if (DialogHelper.RunSheetForController(parent) != DialogResult.OK)
					{
						return;
					}

					// Cancelling the sheet returns before this line, so a discarded clone never
					// reaches the data source.
					ConnectionService.AddConnection(ConnectionManager.DataSource, newConnection);

					if (OfflineService.IsOffline)
					{
						// Changes made while offline are merged so the new connection is kept with
						// the other offline changes.
						OfflineService.MergeOfflineChanges();
					}

					// The view is reloaded before selection so the new connection is present in
					// the list when it is selected.
					connectionSource.RefreshView();
					Kernel.UIService.FrmMain?.LoadAllConnectionView(true);
					connectionSource.SelectConnection(newConnection, false);
				}
			}
		}

		/// <summary>
		/// Closes or logs off every opened connection in the array. LogOffAll from the caller
		/// forces log-off. Otherwise, when the global option is not Cancel, showAndLeave makes that
		/// option override the action for every connection.
		/// </summary>
		public static void CloseAllCurrentConnections(Connection[] currentConnections, CloseAllConnectionAction action = CloseAllConnectionAction.Popup)
		{
			if (ArrayUtils.IsNullOrEmpty(currentConnections))
			{
				return;
			}

			var logOffAll = action == CloseAllConnectionAction.LogOffAll;

			var globalOptionsAction = OptionManager.Options.CloseAllConnectionAction;
			var showAndLeave = !logOffAll && globalOptionsAction != CloseAllConnectionAction.Cancel;

			if (action == CloseAllConnectionAction.Popup && !showAndLeave)
			{
				// The prompt appears only when the caller passed Popup and the global option is
				// Cancel. Yes maps to disconnect-all, No maps to log-off-all, and Cancel returns.
				switch (Program.CommandInvoker.Invoke(ApplicationService.Descriptor.ApplicationLarge, MsgResources.DoYouWantToDisconnectOrLogOffAllSessions, UIResources.butDisconnectAll, UIResources.butLogOffAll, UIResources.butCancel, string.Empty))
				{
					case DialogResult.Yes:
						action = CloseAllConnectionAction.CloseAll;
						break;
					case DialogResult.No:
						action = CloseAllConnectionAction.LogOffAll;
						break;
					case DialogResult.Cancel:
						return;
				}
			}

			// Any other dialog result leaves the action as Popup, and the method returns without
			// touching connections.
			if (action == CloseAllConnectionAction.Popup && !showAndLeave)
			{
				return;
			}

			foreach (var connection in currentConnections)
			{
				// Connections that are not opened are skipped, except Wayk connections, which are
				// always processed.
				if (connection.ConnectionType != ConnectionType.Wayk && !OpenedConnectionManager.IsOpened(connection))
				{
					continue;
				}

				if (showAndLeave)
				{
					action = globalOptionsAction;
				}

				if (action == CloseAllConnectionAction.CloseAll)
				{
					ConnectionManager.CloseConnection(connection);
				}
				else if (action == CloseAllConnectionAction.LogOffAll)
				{
					// Types that cannot log off are closed instead, unless the caller explicitly
					// asked for LogOffAll; in that case they are left open.
					if (ConnectionTypeService.SupportLogOff(connection.ConnectionType, connection.ConnectionSubType))
					{
						LogOffManager.LogOffConnection(connection);
					}
					else if (!logOffAll)
					{
						ConnectionManager.CloseConnection(connection);
					}
				}
			}
		}

		public static void CollapseAll(ITreeConnectionSource owner)
		{
			if (owner == null)
			{
				return;
			}

			owner.CollapseAll();
		}

		/// <summary>
		/// Copies the connection string using the secure clipboard path. After a successful copy,
		/// it records the copy through DataEntryConnectionTypeService with an empty comment and
		/// shows a status tooltip.
		/// </summary>
		public static void CopyConnectionString(Connection connection)
		{
			if (!CanCopyConnectionString(connection))
			{
				return;
			}

			if (!ConnectionTypeService.IsSupported(connection))
			{
				return;
			}

			if (!ConnectionTypeService.SupportConnectionString(connection))
			{
				return;
			}

			// ProcessStatus returning false ends the action before anything is copied.
			if (!ConnectionStatusUIManager.ProcessStatus(connection, false))
			{
				return;
			}

			if (ClipboardManager.CopySecure(ConnectionManager.ExtractConnectionString(connection, true)))
			{
				DataEntryConnectionTypeService.TouchCopyConnectionString(connection, new OpenSessionComment(string.Empty, string.Empty));
				UserNotificationService.ShowStatusToolTip(MsgResources.ClipboardNotification, MsgResources.ConnectionStringWasCopiedInTheClipboard, ImageResources.RibbonCopyConnectionStringLarge);
			}
		}

		/// <summary>
		/// Data entries use their own domain helper; every other type reads the domain from its
		/// credentials.
		/// </summary>
		public static void CopyDomain(Connection connection)
		{
			if (!CanCopyDomain(connection))
			{
				return;
			}

			if (!ConnectionTypeService.IsSupported(connection))
			{
				return;
			}

			if (connection.ConnectionType == ConnectionType.DataEntry)
			{
				CopyDataEntryDomain(connection);
				return;
			}

			CopyCredentialDomain(connection);
		}

		/// <summary>
		/// Asks an open ARD session to fetch the remote machine's clipboard. It does nothing unless
		/// the connection's first embedded container holds an ARD view.
		/// </summary>
		public static void CopyFromARDDistantMachine(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			IEmbeddedContainerView embededContainer = Services.UIService.GetFirstEmbeddedContainerFromConnection(connection);
			if (embededContainer == null)
			{
				return;
			}

			IARDView embededIARDView = embededContainer.EmbeddedView as IARDView;
			if (embededIARDView == null)
			{
				return;
			}

			// Copy the clipboard from the ARD Distant Machine Screen
			embededIARDView.RequestDistantClipboard();
		}

		/// <summary>
		/// Copies the host names of several connections as one newline-separated block. It skips
		/// data entries, groups, info and contact items, connections rejected by ProcessStatus, and
		/// empty host names. Returns false if the permission gate or the clipboard copy fails, and
		/// otherwise true only when at least one host name was copied.
		/// </summary>
		public static bool CopyHostName(Connection[] connections)
		{
			if (!CanCopyHostName(connections))
			{
				return false;
			}

			var sbHost = string.Empty;
			var strPrefix = string.Empty;

			foreach (var connection in connections)
			{
				if (connection.ConnectionType == ConnectionType.DataEntry)
				{
					continue;
				}
				if (connection.ConnectionType == ConnectionType.Group)
				{
					continue;
				}
				if (connection.ConnectionType == ConnectionType.Info)
				{
					continue;
				}
				if (connection.ConnectionType == ConnectionType.Contact)
				{
					continue;
				}

				if (!ConnectionStatusUIManager.ProcessStatus(connection, false))
				{
					continue;
				}

				var hostName = ConnectionManager.ExtractHostName(connection, false);

				if (string.IsNullOrEmpty(hostName))
				{
					continue;
				}

				sbHost += strPrefix + hostName;
				// The prefix is empty before the first host, so the result has separators only
				// between names: "srv1", "", "srv2" yields "srv1" newline "srv2".
				strPrefix = Environment.NewLine;
			}

			if (ClipboardManager.Copy(sbHost))
			{
				// A newline means more than one host was copied, so the plural message is used.
				if (sbHost.Contains(Environment.NewLine))
				{
					UserNotificationService.ShowStatusToolTip(MsgResources.ClipboardNotification, MsgResources.HostNamesWereCopiedInTheClipboard, ImageResources.RibbonCopyUrlLarge);
				}
				else
				{
					UserNotificationService.ShowStatusToolTip(MsgResources.ClipboardNotification, MsgResources.HostNameWasCopiedInTheClipboard, ImageResources.RibbonCopyUrlLarge);
				}
			}
			else
			{
				return false;
			}

			return !string.IsNullOrEmpty(sbHost);
		}

		/// <summary>
		/// Data entries, groups and managed folders use the data entry password helper; every other
		/// type uses its credential password.
		/// </summary>
		public static void CopyPassword(Connection connection)
		{
			if (!CanCopyPassword(connection))
			{
				return;
			}

			if (!ConnectionTypeService.IsSupported(connection))
			{
				return;
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.DataEntry:
				case ConnectionType.Group:
				case ConnectionType.ManagedFolder:
					CopyDataEntryPassword(connection);
					return;
			}

			CopyCredentialPassword(connection);
		}

		/// <summary>
		/// Only DataEntry connections are dispatched here; for any other type the method returns
		/// after its checks without copying.
		/// </summary>
		public static void CopySerial(Connection connection)
		{
			if (!CanCopySerial(connection))
			{
				return;
			}

			if (!ConnectionTypeService.IsSupported(connection))
			{
				return;
			}

			switch (connection.ConnectionType)
			{

				case ConnectionType.DataEntry:
					CopyDataEntrySerial(connection);
					return;
			}

		}

		public static void CopyUrl(Connection connection)
		{
			if (!CanCopyUrl(connection))
			{
				return;
			}

			if (!ConnectionTypeService.IsSupported(connection))
			{
				return;
			}

			if (!ConnectionStatusUIManager.ProcessStatus(connection, false))
			{
				return;
			}

			if (ClipboardManager.Copy(ConnectionManager.ExtractUrl(connection, true)))
			{
				UserNotificationService.ShowStatusToolTip(MsgResources.ClipboardNotification, MsgResources.UrlWasCopiedInTheClipboard, ImageResources.RibbonCopyUrlLarge);
			}
		}

		public static void CopyUserName(Connection connection)
		{
			if (!CanCopyUserName(connection))
			{
				return;
			}

			if (!ConnectionTypeService.IsSupported(connection))
			{
				return;
			}

			if (connection.ConnectionType == ConnectionType.DataEntry)
			{
				CopyDataEntryUserName(connection);
				return;
			}

			CopyCredentialUserName(connection);
		}

		public static void CopyUserNameAndPassword(Connection connection)
		{
			// Proceeds when either the user name or the password may be copied, and returns only
			// when neither is allowed.
			if (!CanCopyUserName(connection))
			{
				if (!CanCopyPassword(connection))
				{
					return;
				}
			}

			if (!ConnectionTypeService.IsSupported(connection))
			{
				return;
			}

			// Groups and managed folders share one helper, data entries use another, and all
			// remaining types fall through to the credential helper.
			switch (connection.ConnectionType)
			{
				case ConnectionType.Group:
				case ConnectionType.ManagedFolder:
					CopyGroupUserNameAndPassword(connection);
					return;
				case ConnectionType.DataEntry:
					CopyDataEntryUserNameAndPassword(connection);
					return;
			}

			CopyCredentialUserNameAndPassword(connection);


		}

		public static void CreateRDMOAccount()
		{
			// Opens the localized URL stored under the RDMOExpressUrl resource key through
			// TrackingManager.
			TrackingManager.OpenUrl(ResourceManager.Localize("RDMOExpressUrl"));
		}

		/// <summary>
		/// Deletes the file behind an online drive data source and reports the result. Any other
		/// data source type only gets the failure message. After a deletion attempt, the data
		/// source's stored file date is reset whether or not the deletion succeeded.
		/// </summary>
		public static void DeleteOnlineDriveFile(BaseConnectionDataSource baseConnectionDataSource)
		{
			DaldevelOnlineDriveConnectionDataSource dataSource = baseConnectionDataSource as DaldevelOnlineDriveConnectionDataSource;

			if (dataSource == null)
			{
				Program.CommandInvoker.Invoke(MsgResources.TheOfflineCacheCouldNotBeCleared);
				return;
			}

			Program.CommandInvoker.Invoke(DeleteOnlineDriveFileByName(dataSource.FullFileName) ? MsgResources.TheOfflineCacheWasSuccessfullyCleared : MsgResources.TheOfflineCacheCouldNotBeCleared);

			dataSource.ResetFileDateTime();
		}

		public static void DiagnoseOfflineCache(BaseConnectionDataSource baseConnectionDataSource)
		{
			// Delegates the diagnosis of the offline cache to OfflineManager for the given data
			// source.
			OfflineManager.DiagnoseOfflineCache(baseConnectionDataSource);
		}
	}
}
