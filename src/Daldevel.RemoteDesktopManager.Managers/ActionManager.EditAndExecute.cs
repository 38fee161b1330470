/*
 * Implements the edit and execute actions of the static ActionManager. They cover editing an entry
 * under an edit lock, editing data sources, permissions, settings, templates and root settings,
 * forcing a backup, and launching entries or session tools. Most edit actions work on a clone,
 * show a sheet through DialogHelper.RunSheetForController, and persist only on OK when a
 * serialized snapshot taken after the dialog differs from one taken before.
 * EditConnection(IConnectionSource) resolves the selected entry or group, may refresh it, and
 * checks and takes the edit lock. It then calls the Connection overload to show the editor and
 * releases the lock on both the cancel and the success path. ExecuteEntry dispatches on the open
 * mode and can route back into EditConnection through the main form.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager;
using Client;
using Client.Scaffolds;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		/// <summary>
		/// Returns true only when the editor was confirmed. It returns false on a null source, no
		/// selection, missing rights, a lock held by another user, an entry that can no longer be
		/// found, or a cancelled dialog.
		/// </summary>
		public static bool EditConnection(IConnectionSource source)
		{
			// Solves a null reference exception in ActionManager_EditConnection
			if (source == null) return false;

			// Selecting the connection root does not count as a group selection here, so the next
			// check then requires a current entry.
			bool isSelectedGroup = source.IsGroupSelected && !source.IsConnectionRootSelected;
			
			// EnableEdit decides whether editing is possible at all, while CanEdit below yields a
			// result that ShowSaveError can report to the user.
			if ((source.CurrentConnection == null && !isSelectedGroup) || !SecurityManager.EnableEdit(source.CurrentConnectionWithGroup))
			{
				return false;
			}

			CanSaveResult result = SecurityManager.CanEdit(source.CurrentConnectionWithGroup);

			if (!result.Result)
			{
				AppShell.ShowSaveError(result);
				return false;
			}

			Connection current = source.CurrentConnection;

			string currentConnectionGroup = string.Empty;
			// The group name comes from the main form's selection when there is one, otherwise
			// from the source's own selection.
			if (isSelectedGroup)
			{
				if (AppShell.HasMainForm && ((IConnectionSource)AppShell.MainForm).CurrentConnectionWithGroup != null)
					currentConnectionGroup = ((IConnectionSource)AppShell.MainForm).CurrentConnectionWithGroup.GroupMain;
				else
					currentConnectionGroup = source.CurrentConnectionWithGroup.GroupMain;
			}


			bool hasRefreshed = false;
			
			// Private entries are never refreshed here. When a refresh happens, current becomes
			// the refreshed copy, and hasRefreshed makes the view redraw even if the edit is later
			// cancelled.
			if (OptionManager.Options.RefreshBeforeEdit && source.CurrentConnection != null)
			{
			    if (!source.CurrentConnection.IsPrivate)
			    {
                    RefreshConnectionResult refreshConnectionResult = ConnectionManager.RefreshConnections(source.CurrentConnection);
                    current = refreshConnectionResult.Connection;
                    if (refreshConnectionResult.HasRefreshed)
                        hasRefreshed = true;
			    }
			}

			Connection parentConnection = null;
			Connection connection = null;
			
			if (isSelectedGroup)
			{
				// A group entry already held by the source is used directly; otherwise the group
				// is looked up by name in whichever store is active.
				if (source.CurrentGroupConnection != null)
				{
					connection = source.CurrentGroupConnection;
				}
				else
				{
					if (!PrivateConnectionManager.IsCurrent)
						connection = ConnectionManager.FindConnectionGroup(currentConnectionGroup);
					else
						connection = PrivateConnectionManager.FindConnectionGroup(currentConnectionGroup);
				}
			}
			else
			{
				if (current != null)
				{
					// A child entry is edited through its parent. parentConnection keeps the child
					// and current moves up to the parent. After cloning, the child is found among
					// the clone's Children by ID and opened in GroupMemberConnection mode.
					if (current.Parent != null)
					{
					    parentConnection = current;
						current = current.Parent;
					}

                    // Lookup uses ID and GroupMain against the private store when it is current,
                    // otherwise against ConnectionManager.
                    if (!PrivateConnectionManager.IsCurrent)
                        connection = ConnectionManager.FindConnection(current.ID, current.GroupMain);
                    else
                        connection = PrivateConnectionManager.FindConnection(current.ID, current.GroupMain);
				}

                // Verify if the connection is the one selected. If not refresh the view and return

                if (connection == null)
				{
					source.RefreshView();
					return false;
				}
			}

			// Reached for group selections, where the lookup can return null; unlike the entry
			// path, the view is not refreshed here.
			if (connection == null)
				return false;

		    string oldConnectionXml;
		    string connectionGroup;
		    Guid connectionSecurityGroup;

			// When connection state is supported, a lock that ClearCurrentUserLockEdit does not
			// clear blocks the edit with a warning naming the user who created it. A null lock, or
			// one that was cleared, lets the edit go on.
			if (ConnectionStateManager.IsSupported)
			{
				ConnectionStateInformationDetail lockEdit = DataSourceManager.DataSource.State.GetLockEdit(connection.ID.ToString());
				bool clearedCurrentUser = ConnectionStateManager.ClearCurrentUserLockEdit(lockEdit);

                ConnectionStateManager.RefreshConnectionStates();

                if(lockEdit != null)
				{
					if (!clearedCurrentUser)
					{
						string message = string.Format(MsgResources.TheSessionXIsCurrentlyBeingEditedByY,
							VariableManager.ReplaceVariables(connection.Name, connection, 0, true),
							lockEdit.CreationLoggedUserName);

						AppShell.ShowWarning(message);
						return false;
					}
				}
			}
			
			// The serialized text of the unedited entry works as the change detector after the
			// dialog and, reloaded, as the old version handed to SaveConnection. Group and
			// SecurityGroup are kept because they are compared after editing.
			oldConnectionXml = SerializationManager.SaveObjectToString(connection);
			connectionGroup = connection.Group;
			connectionSecurityGroup = connection.SecurityGroup;

			// The dialog edits a deep clone, so a cancel leaves the stored entry untouched. The
			// lock is taken on the clone, whose ID is the one released later.
			connection = connection.Clone(true, true);
			ConnectionStateManager.LockEdit(connection);

			LogManager.LogConnectionPropertiesViewed(connection);

            if (EditConnection(parentConnection == null ? connection : connection.Children.FirstOrDefault(x => Guid.Equals(x.ID, parentConnection.ID)) , false, true, parentConnection == null ? ConnectionEditMode.Connection : ConnectionEditMode.GroupMemberConnection) != DialogResult.OK)
            {
                // Cancel path: the lock is released, and the view is redrawn only if a refresh
                // replaced the entry earlier.
                DataSourceManager.DataSource.State.ReleaseLockEdit(connection.ID);

                if (hasRefreshed)
                {
                    source.RefreshView();
                }

				return false;
			}

			var xmlHashAfterEdition = SerializationManager.SaveObjectToString(connection);

            // A save happens when either the XML or the security group changed; pressing OK
            // without edits skips it.
            if (oldConnectionXml != xmlHashAfterEdition || connectionSecurityGroup != connection.SecurityGroup)
            {
                var old = SerializationManager.LoadObjectFromString<Connection>(oldConnectionXml, false);

                ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection, old);
            }

            bool groupRenamed = false;

			// A renamed group triggers RenameGroup on the tree unless the data source is an
			// RDMSConnectionDataSource whose server reports SupportsChildGroupRename. groupRenamed
			// then makes the entry selected again after the view refresh.
			if (connection.ConnectionType == ConnectionType.Group)
			{
				if (connectionGroup != connection.Group)
				{
					var ds = ConnectionManager.DataSource as RDMSConnectionDataSource;
					if (ds == null || !ds.ServerInfo.SupportsChildGroupRename)
					{
						RenameGroup(AppShell.ConnectionTree, connectionGroup, connection.Group);
						groupRenamed = true;
					}
				}
			}

			bool small = DataSourceManager.DataSource.State.ReleaseLockEdit(connection.ID);

			source.RefreshView();
			source.NotifyCurrentConnectionListChanged();

			if (groupRenamed)
			{
				source.SelectConnection(connection);
			}

			return true;
		}

		/// <summary>
		/// Builds the entry's view controller and wraps it in a ConnectionHostViewController with
		/// no override. It returns the sheet's DialogResult, and both controllers are disposed on
		/// return. The private key mode flag is set on the credentials model before the host is
		/// built.
		/// </summary>
		public static DialogResult EditConnection(Connection connection, bool isNew = false, bool showSidebar = true, ConnectionEditMode connectionEditmode = ConnectionEditMode.Connection, bool showGeneralTab = true, bool canChangeType = false, bool isMyDefaultPrivateKeyMode = false)
		{
			using (var viewController = ViewControllerFactories.ConnectionView.CreateController(connection))
			{
				if (isMyDefaultPrivateKeyMode)
				{
					viewController.ConnectionModel.Credentials.IsMyDefaultPrivateKeyMode = true;
				}

				using (var vc = new ConnectionHostViewController(viewController, connection, ConnectionOverrideMode.NoOverride, connectionEditmode, isNew)
				{
					ShowSidebar = showSidebar,
					HasGeneralTab = showGeneralTab,
					CanChangeType = canChangeType
				})
				{
					return DialogHelper.RunSheetForController(vc);
				}
			}
		}
		
		/// <summary>
		/// Unless the dialog is cancelled, rebuilds the option list from the dialog's models. Old
		/// entries are disposed and the list cleared, each model's data source is cloned into the
		/// list, and the clone whose ID matches the dialog's current selection is remembered.
		/// </summary>
		public static void EditDataSource()
		{
			using (var viewController = new DataSourceOptionsViewController())
			{
				if (DialogHelper.RunSheetForController(viewController) != DialogResult.Cancel)
				{
					foreach (var x in OptionManager.Options.DataSourceList)
						x.SafeDispose();

					OptionManager.Options.DataSourceListClear();
					BaseConnectionDataSource currentDataSource = null;
				    
                    foreach (var dataSourceModel in viewController.DataSources)
					{
                        // A dirty offline cache is cleared first; the flag resets only when
                        // ClearCache returns true.
                        if (dataSourceModel.IsOfflineCacheDirty)
                            if (OfflineManager.ClearCache(dataSourceModel.DataSource, null))
                                dataSourceModel.IsOfflineCacheDirty = false;

					    var dataSource = dataSourceModel.DataSource.Clone();

                        OptionManager.Options.DataSourceList.Add(dataSource);

                        if (viewController.CurrentDataSource != null && dataSource.ID == viewController.CurrentDataSource.DataSource.ID)
                            currentDataSource = dataSource;
                    }

					OptionManager.SaveOptions(false);

				    // True only when a selection exists and its ID differs from the active data
				    // source, for example when the user picked a different source in the dialog.
				    bool changeSource = currentDataSource != null && ConnectionManager.DataSource.ID != currentDataSource.ID;

				    // DataSourceChanged handling is suppressed during the reload only when a
				    // switch is pending. The finally block turns it back on even if
				    // RefreshDataSources throws.
				    DataSourceService.DisableDataSourceChanged = changeSource;
				    try
				    {
				        ((IMainForm)AppShell.MainForm).RefreshDataSources();
				    }
				    finally
				    {
				        DataSourceService.DisableDataSourceChanged = false;
				    }

				    // need to be done after since the list of connection need to be filter by the tab view data source
				    if (changeSource)
				    {
				        ConnectionService.DataSource = currentDataSource;
				    }
				}
			}
		}

		/// <summary>
		/// Requires the enterprise check, edits a clone of the active data source, and refreshes
		/// the shell's data sources only on OK.
		/// </summary>
		public static void EditDataSourcePermissions()
		{
			if (!RegistrationManager.ValidateEnterprise())
				return;

			var dsClone = DataSourceManager.DataSource.Clone();

			var viewController = new DataSourcePermissionViewController(dsClone);

			if (DialogHelper.RunSheetForController(viewController) == DialogResult.OK)
				AppShell.RefreshDataSources();
		}

		/// <summary>
		/// On OK, data source settings are reloaded and the offline copy of the active data source
		/// is saved.
		/// </summary>
		public static void EditDataSourceSettings()
		{
			if (!RegistrationService.ValidateEnterprise())
				return;

			var viewController = new DataSourceSettingsViewController();

			if (DialogHelper.RunSheetForController(viewController) == DialogResult.OK)
			{
				ConnectionManager.RefreshDataSourceSettings();
				OfflineManager.Save(ConnectionManager.DataSource);
			}
		}

		/// <summary>
		/// The three template editors differ only in the descriptor service queried, and each
		/// passes just the user-visible descriptors to the shared dialog.
		/// </summary>
		public static void EditDefaultCredentialTypeTemplates()
		{
            var descriptors =
				CredentialTypeService.Descriptors.Where(x => x.IsUserVisible).ToArray();

			var dialogResult = DialogHelper.RunSheetForController(new DefaultEntrySettingsOptionsViewController(descriptors));
		}
		
		public static void EditDefaultGroupTypeTemplates()
		{
			var descriptors =
				GroupConnectionTypeService.Descriptors.Where(x => x.IsUserVisible).ToArray();

            var dialogResult = DialogHelper.RunSheetForController(new DefaultEntrySettingsOptionsViewController(descriptors));
		}
		
		public static void EditDefaultSessionTypeTemplates()
		{
			var descriptors =
				ConnectionTypeService.Descriptors.Where(x => x.IsUserVisible).ToArray();

            var dialogResult = DialogHelper.RunSheetForController(new DefaultEntrySettingsOptionsViewController(descriptors));
		}

		public static void EditMyPersonalCredentials()
		{
			TemplateManager.EditMyPersonalCredentials();
		}

		public static void EditMyPersonalPrivateKey()
		{
			TemplateManager.EditMyPersonalPrivateKey();
		}

		/// <summary>
		/// Edits a deep clone of the root connection. It saves and refreshes the view only on OK,
		/// and only when the serialized form changed.
		/// </summary>
		public static void EditRootSettings()
		{
			var connection = RootConnectionService.RootConnection.Clone(true, true);
			var hash = SerializationManager.SaveObjectToString(connection);

			using (var viewController = new ConnectionRootViewController(connection))
			{
				using(var vc = new ConnectionHostViewController(viewController, connection, ConnectionOverrideMode.NoOverride, ConnectionEditMode.Connection, false)
				{
					ShowSidebar = true,
				})
				{
					if (DialogHelper.RunSheetForController(vc) != DialogResult.OK)
						return;

					var hash2 = SerializationManager.SaveObjectToString(connection);
					if (hash != hash2)
					{
						RootConnectionService.Save(connection);
                        UIService.RefreshView();
					}
				}
			}
		}

		public static void EditTemplates()
		{
			DialogHelper.RunSheetForController(new TemplateOptionsViewController());
		}

        /// <summary>
        /// With no backup configured, the user is told and shown the subscription view. The backup
        /// goes ahead only if that view left it configured.
        /// </summary>
        public static void ExecuteBackup()
		{
			if (!BackupManager.EnsureReady())
				return;

			if (!BackupManager.IsConfigured)
			{
				AppShell.ShowMessage(MsgResources.NoBackupNameConfigured);
				ViewBackupSubscription();
				if (!BackupManager.IsConfigured)
					return;
			}

			BackupManager.BackupForce(ConnectionManager.DataSource, ConnectionManager.Connections,ConnectionManager.EntryCount);
			AppShell.ShowMessage(MsgResources.BackupCreated);
		}

	    /// <summary>
	    /// Shows the selection dialog for the source's current connections and dispatches on the
	    /// chosen action's type. A BaseBatchAction runs against those connections, a
	    /// RefactoringAction runs against the source, and any other type returns false.
	    /// </summary>
	    public static bool ExecuteBatchAction(IConnectionSource source)
	    {
            var connections = source.CurrentConnections;

		    if (connections == null) return false;

            var viewController = new BatchActionSelectionViewController(source);

			if (DialogHelper.RunSheetForController(viewController) != DialogResult.OK)
				return false;

		    if (viewController.Action == null) return false;

		    var action = viewController.Action as BaseBatchAction;
		    if (action != null)
		    {
		        return ExecuteBatchAction(action, connections);
		    }

		    var refactoringAction = viewController.Action as RefactoringAction;

		    return refactoringAction != null && ExecuteRefactoring(refactoringAction, source);
	    }
        
		/// <summary>
		/// Contacts are shown rather than opened, and only Connection, Group and MetaConnection
		/// entries go further.
		/// </summary>
		public static void ExecuteEntry(Connection currentConnection, OpenConnectionMode openConnectionMode)
		{
			if (currentConnection == null) return;

			if (!ConnectionTypeService.IsSupported(currentConnection))
				return;
			 
            if (currentConnection.ConnectionType == ConnectionType.Contact)
			{
				ViewContact(currentConnection);
				return;
			}

			// ensure that only certain connection types are allowed to be connected to
			if (currentConnection.ConnectionType != ConnectionType.Connection
			    && currentConnection.ConnectionType != ConnectionType.Group
				&& currentConnection.ConnectionType != ConnectionType.MetaConnection)
				return;

			// Default is resolved per entry before the other modes are tested, so it may turn into
			// Nothing, Edit or any other mode.
			if (openConnectionMode == OpenConnectionMode.Default)
			{
				openConnectionMode = GetDefaultOpenConnectionMode(currentConnection);
			}

			if (openConnectionMode == OpenConnectionMode.Nothing)
				return;

			// Edit mode selects the entry in the main form and reuses the selection-based
			// EditConnection, so the same rights, refresh and lock steps apply.
			if (openConnectionMode == OpenConnectionMode.Edit)
			{
				if (!SecurityManager.EnableEdit(currentConnection))
					return;

				((IConnectionSource)AppShell.MainForm).SelectConnection(currentConnection);

				bool hasBeenEdited = EditConnection((IConnectionSource)AppShell.MainForm);

				return;
			}

			// Every mode from here on works on the entry returned by Prepare, not the argument.
			currentConnection = ConnectionManager.Prepare(currentConnection, true, false, false, true, true);

			
			if (openConnectionMode == OpenConnectionMode.CopyPassword)
			{
				if (CanCopyPassword(currentConnection))
				{
					CopyPassword(currentConnection);
				}

				return;
			}

			if (openConnectionMode == OpenConnectionMode.BrowseToConnection)
			{
				BrowseToConnection(currentConnection);
				return;
			}

			// GetMessageOpenSession also reports whether a meta connection handled the opening
			// itself, in which case nothing more is done.
			string message = ConnectionManager.GetMessageOpenSession(currentConnection, out var metaConnectionHandleOpenning);

			if (metaConnectionHandleOpenning)
				return;

			// Sequential passes true and keeps the mode. The variant without individual opening
			// passes false with Default mode.
			if (currentConnection.ConnectionType == ConnectionType.MetaConnection &&
					openConnectionMode == OpenConnectionMode.Sequential)
			{
				OpenConnectionForSequential(currentConnection, true, openConnectionMode);
				return;
			}
			else if (currentConnection.ConnectionType == ConnectionType.MetaConnection &&
					openConnectionMode == OpenConnectionMode.SequentialWithOutOpenInvidualConnection)
			{
				OpenConnectionForSequential(currentConnection, false, OpenConnectionMode.Default);
				return;
			}

			// connect the current connection
			OpenConnectionWithMessage(currentConnection, message);
		}
		
		/// <summary>
		/// Runs one session tool against one entry. It rejects entries that are not session tools,
		/// unsupported types and missing execute rights, and may then ask for a host and a
		/// confirmation.
		/// </summary>
		public static void ExecuteMacroScript(Connection currentConnection, Connection sessionTool, ExecuteMacroScriptMode mode)
        {
			if (sessionTool == null || sessionTool.ConnectionType != ConnectionType.SessionTool)
				return;

			if (!ConnectionTypeService.IsSupported(sessionTool))
				return;

			if (!SecurityRoleManager.CanExecute(sessionTool))
			{
				var deniedResult = ShowInsufficientRights(currentConnection);
				return;
			}

			// A host is asked for only when the tool wants one and none was passed; closing the
			// picker without OK aborts.
			if (sessionTool.Tools.PromptForHost || sessionTool.Tools.AlwaysRequireHost)
			{
				if (currentConnection == null)
				{
					using (var qcViewController = new SelectEntryViewController())
					{
						qcViewController.LoadConnectionList(ConnectionManager.Sessions);
						if (Extensions.ShowDialog(qcViewController, null) != DialogResult.OK)
							return;
						currentConnection = qcViewController.SelectedConnection;
					}
				}
			}
			
			// The confirmation text names the target only when there is one.
			if (sessionTool.Tools.PromptForConfirmation)
				if(!(currentConnection == null
                    ? AppShell.AnswerToQuestion(string.Format(MsgResources.YouAreAboutToExecuteX, sessionTool.Name))
                    : AppShell.AnswerToQuestion(string.Format(MsgResources.YouAreAboutToExecuteXOnY, sessionTool.Name, currentConnection.Name))))
					return;

            // With AutomaticallyOpenTargetConnection set, a target that is not already open is
            // opened first.
            if (!OpenedConnectionManager.IsOpened(currentConnection))
			{
				if (sessionTool.Tools.AutomaticallyOpenTargetConnection)
				{
					//if not opened, open a console
					ConnectionManager.OpenConnection(currentConnection, OpenConnectionMode.Default);
				}
			}

			// The tool is prepared against the target only when PrepareConnection returns an
			// entry; otherwise it runs as is.
			currentConnection = SessionToolManager.PrepareConnection(currentConnection);

			if (currentConnection != null)
			{
			    sessionTool = SessionToolTypeManager.Prepare(sessionTool, currentConnection);
			}
     
			SessionToolManager.ProcessExecuteScriptMode(mode);

			LogService.LogMacroScriptToolExecution(currentConnection, sessionTool);

            var result = SessionToolTypeManager.Run(sessionTool, currentConnection);

			ProcessToolExecuteResult(currentConnection, sessionTool.NameExpanded, ImageManager.GetSmallImage(sessionTool), result);

			// Closing happens after the run and its result processing, with a 2000 ms pause
			// between them.
			if (sessionTool.Tools.CloseTargetConnectionAfterExecution)
            {
				AppShell.Sleep(2000);
				ConnectionManager.CloseConnection(currentConnection);
			}
		}

		/// <summary>
		/// Unlike ExecuteMacroScript, this skips the support, rights, host and confirmation steps.
		/// It runs once for each connection on which the tool is visible.
		/// </summary>
		public static void ExecuteMacroScriptBatch(Connection[] currentConnections, Connection sessionTool, ExecuteMacroScriptMode mode)
		{
			if (sessionTool == null || sessionTool.ConnectionType != ConnectionType.SessionTool)
				return;

			foreach (var connection in currentConnections)
			{
				if (SessionToolManager.IsSessionToolVisible(connection, sessionTool))
				{

                    if (!OpenedConnectionManager.IsOpened(connection))
					{
						if (sessionTool.Tools.AutomaticallyOpenTargetConnection)
						{
							//if not opened, open a console
							ConnectionManager.OpenConnection(connection, OpenConnectionMode.Default);
						}
					}

					var prepared = SessionToolManager.PrepareConnection(connection);

					// Each target gets its own clone of the tool, so the shared sessionTool is
					// never the object being prepared.
					var t = sessionTool.Clone(false, false);

					if (prepared != null)
					{
						t = SessionToolTypeManager.Prepare(t, prepared) as Connection;
					}

					SessionToolManager.ProcessExecuteScriptMode(mode);

					LogService.LogMacroScriptToolExecution(prepared, t);

					var result = SessionToolTypeManager.Run(t, prepared);

					ProcessToolExecuteResult(prepared, t.NameExpanded, ImageManager.GetSmallImage(t), result);

					// A 250 ms pause separates consecutive targets.
					AppShell.Sleep(250);

				}
			}
		}
	}
}
