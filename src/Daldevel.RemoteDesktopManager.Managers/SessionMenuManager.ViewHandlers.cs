/*
 * Handles the session menu commands: viewing remote resources, moving sessions and groups, running
 * session tools, editing status, sorting, and setting menu labels and visibility. Each
 * Foundation.Export selector is an AppKit action that calls a private handler with the (sender,
 * EventArgs) signature, so both entry points share one body. Most view handlers do nothing without
 * a current connection; otherwise they build an embedded view controller for that connection and
 * open it through EmbeddedViewManager. MoveToAnotherGroup moves selected group nodes before single
 * sessions, and both steps share one movedConnections list so no connection is moved or saved
 * twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class SessionMenuManager: BaseMenuManager
	{
		/// <summary>
		/// Returns without action when nothing is selected; otherwise opens the remote printers
		/// view for the current connection with ReuseIfAvailable. The remaining view handlers
		/// follow the same pattern with their own controller and ribbon icon.
		/// </summary>
		private void MnuViewRemotePrinter_Click(object sender, EventArgs args)
		{
			if (Source.CurrentConnection == null)
            {
				return;
            }

			var embeddedRemotePrinterView = new EmbeddedRemotePrintersViewController(Source.CurrentConnection);
			EmbeddedViewManager.Open(Source.CurrentConnection, embeddedRemotePrinterView, false, OpenConnectionMode.ReuseIfAvailable, false, ImageResources.RibbonRemotePrinterSmall);
		}


        /// <summary>
        /// The trailing colon in the selector means the action receives a sender. That sender is
        /// dropped here, and the shared handler is called with null and EventArgs.Empty.
        /// </summary>
        [Foundation.Export("MnuViewRemoteProcess_Click:")]
        void MnuViewRemoteProcess_Click(Foundation.NSObject sender)
        {
            MnuViewRemoteProcess_Click(null, EventArgs.Empty);
        }

		private void MnuViewRemoteProcess_Click(object sender, EventArgs args)
		{
			if (Source.CurrentConnection == null)
			{
				return;
			}

			var embeddedRemoteProcessView = new EmbeddedRemoteProcessesViewController(Source.CurrentConnection);
			EmbeddedViewManager.Open(Source.CurrentConnection, embeddedRemoteProcessView, false, OpenConnectionMode.ReuseIfAvailable, false, ImageResources.RibbonRemoteProcessSmall);
		}


		[Foundation.Export("MnuViewRemoteProgram_Click:")]
		void MnuViewRemoteProgram_Click(Foundation.NSObject sender)
		{
			MnuViewRemoteProgram_Click(null, EventArgs.Empty);
		}

		private void MnuViewRemoteProgram_Click(object sender, EventArgs args)
		{
			if (Source.CurrentConnection == null)
			{
				return;
			}

			var embeddedRemoteProgramView = new EmbeddedRemoteProgramsViewController(Source.CurrentConnection);
			EmbeddedViewManager.Open(Source.CurrentConnection, embeddedRemoteProgramView, false, OpenConnectionMode.ReuseIfAvailable, false, ImageResources.RibbonRemoteProgramSmall);
		}


		[Foundation.Export("MnuViewRemoteRegistry_Click:")]
		void MnuViewRemoteRegistry_Click(Foundation.NSObject sender)
		{
			MnuViewRemoteRegistry_Click(null, EventArgs.Empty);
		}

		private void MnuViewRemoteRegistry_Click(object sender, EventArgs args)
		{
			if (Source.CurrentConnection == null)
			{
				return;
			}

			var view = new EmbeddedRemoteRegistryViewController(Source.CurrentConnection);
			EmbeddedViewManager.Open(Source.CurrentConnection, view, false, OpenConnectionMode.ReuseIfAvailable, false, ImageResources.RibbonRemoteRegistrySmall);
		}


		[Foundation.Export("MnuViewRemoteService_Click:")]
		void MnuViewRemoteService_Click(Foundation.NSObject sender)
		{
			MnuViewRemoteService_Click(null, EventArgs.Empty);
		}

		private void MnuViewRemoteService_Click(object sender, EventArgs args)
		{
			if (Source.CurrentConnection == null)
			{
				return;
			}

			var embeddedRemoteServicesViewController = new EmbeddedRemoteServicesViewController(Source.CurrentConnection);
			EmbeddedViewManager.Open(Source.CurrentConnection, embeddedRemoteServicesViewController, false, OpenConnectionMode.ReuseIfAvailable, false, ImageResources.RibbonRemoteServiceSmall);
		}


		[Foundation.Export("MnuViewRemoteShare_Click:")]
		void MnuViewRemoteShare_Click(Foundation.NSObject sender)
		{
			MnuViewRemoteShare_Click(null, EventArgs.Empty);
		}

		private void MnuViewRemoteShare_Click(object sender, EventArgs args)
		{
			if (Source.CurrentConnection == null)
			{
				return;
			}

			var embeddedRemoteSharesView = new EmbeddedRemoteSharesViewController(Source.CurrentConnection);
			EmbeddedViewManager.Open(Source.CurrentConnection, embeddedRemoteSharesView, false, OpenConnectionMode.ReuseIfAvailable, false, ImageResources.RibbonRemoteShareSmall);
		}


		[Foundation.Export("MnuViewRemoteTask_Click:")]
		void MnuViewRemoteTask_Click(Foundation.NSObject sender)
		{
			MnuViewRemoteTask_Click(null, EventArgs.Empty);
		}
		
		private void MnuViewRemoteTask_Click(object sender, EventArgs args)
		{
			if (Source.CurrentConnection == null)
			{
				return;
			}

			// Unlike the sibling views, the controller gets the connection returned by
			// SessionToolManager.PrepareConnection rather than the raw current connection. Open is
			// still keyed on the unprepared Source.CurrentConnection.
			var embeddedRemoteTaskView = new EmbeddedRemoteTasksViewController(SessionToolManager.PrepareConnection(Source.CurrentConnection, true));
			EmbeddedViewManager.Open(Source.CurrentConnection, embeddedRemoteTaskView, false, OpenConnectionMode.ReuseIfAvailable, false, ImageResources.RibbonTaskSchedulerSmall);
		}

		private void MnuViewSessionLogClick(object sender, EventArgs args)
		{

		}


		[Foundation.Export("MnuViewTerminalServer_Click:")]
		void MnuViewTerminalServer_Click(Foundation.NSObject sender)
		{
			MnuViewTerminalServer_Click(null, EventArgs.Empty);
		}

		private void MnuViewTerminalServer_Click(object sender, EventArgs args)
		{
			// No null check is made here; the whole Source is passed on, and SessionToolManager
			// reads the selection from it.
			SessionToolManager.OpenTerminalSessions(this.Source);
		}


		[Foundation.Export("MnuViewTodo_Click:")]
		void MnuViewTodo_Click(Foundation.NSObject sender)
		{
			MnuViewTodo_Click(null, EventArgs.Empty);
		}

		private void MnuViewTodo_Click(object sender, EventArgs e)
		{
			if (Source.CurrentConnection == null)
				return;

			var embeddedTodoViewController = new EmbeddedTodoViewController(Source.CurrentConnection);

			// Uses Open's shorter overload, and the returned value is not used afterwards.
			var embeddedTodoView = EmbeddedViewManager.Open(Source.CurrentConnection, embeddedTodoViewController);

			if (embeddedTodoViewController.TodoTableView != null)
			{
				embeddedTodoViewController.TodoTableView.RefreshData(new TodoFilter
				{
					ConnectionID = embeddedTodoViewController.Connection.ID
				});
			}
		}

		private void MnuViewVMwareHostSystem_Click(object sender, EventArgs args)
		{

		}

		private void MnuViewXenServer_Click(object sender, EventArgs args)
		{

		}


		[Foundation.Export("MnuWakeOnLan_Click:")]
		void MnuWakeOnLan_Click(Foundation.NSObject sender)
		{
			MnuWakeOnLan_Click(null, EventArgs.Empty);
		}

		private void MnuWakeOnLan_Click(object sender, EventArgs e)
		{
			// Passes the whole Source, so the selection it works on is read by SessionToolManager.
			SessionToolManager.WakeOnLan(Source);
		}

		/// <summary>
		/// Renames the group path held in a tree node's Tag and rewrites the Group of every child
		/// connection to match, saving each one. Connections already in movedConnections are
		/// skipped, and each one that is processed is added to it. Nothing happens when there is no
		/// tree source.
		/// </summary>
		private void MoveGroupToAnotherGroup(string newGroup, ITreeListNode sourceNode, List<Connection> movedConnections)
		{
			if (this.TreeSource == null)
            {
				return;
            }

			Connection[] childrens = this.TreeSource.GetGroupConnections(sourceNode, true);
			string text = GetText(sourceNode);
			string oldGroup = sourceNode.Tag.ToString();

			// Appends the node's own name so the group lands as a subgroup of the target. Example:
			// oldGroup "A\B", node text "B", newGroup "C" gives "C\B"; with newGroup "" it gives
			// just "B". When oldGroup is empty or equals newGroup, nothing is appended.
			if (!oldGroup.IsNullOrEmpty() 
			    && oldGroup != newGroup)
			{
				newGroup += string.IsNullOrEmpty(newGroup) ? text : "\\" + text;
			}

			// The node's Tag takes the new path before the children are rewritten.
			sourceNode.Tag = newGroup;

			foreach (Connection c in childrens)
			{
				if (!movedConnections.Contains(c))
				{
					// A connection directly in the moved group takes the new path as is. Deeper
					// ones keep the tail after the old prefix, for example "A\B\D" with oldGroup
					// "A\B" becomes "C\B" + "\D" = "C\B\D". This relies on each child's Group
					// starting with oldGroup.
					if (c.Group == oldGroup)
					{
						c.Group = newGroup;
					}
					else
					{
						c.Group = newGroup + c.Group.Substring(StringUtils.NullToEmpty(oldGroup).Length, c.Group.Length - StringUtils.NullToEmpty(oldGroup).Length);
					}

					ConnectionManager.SaveConnection(ConnectionManager.DataSource, c);
					movedConnections.Add(c);
				}
			}
        }

		/// <summary>
		/// Asks the user for a target group and moves the selection into it, then refreshes the
		/// view and selects and expands the target. It stops on a cancelled sheet, when root is
		/// chosen and adding there is not allowed, or when SecurityService refuses the group.
		/// </summary>
		private void MoveToAnotherGroup()
		{
			if (this.Source == null)
            {
				return;
            }

			SelectGroupController selectGroupController = new SelectGroupController
			{
				ShowSessionGroup = true,
				AllowsMultipleSelection = false
			};

			// The connection list, current connection, and selected nodes are all read before the
			// sheet runs. This means the move applies to what was selected when the command was
			// invoked.
			Connection[] connections = PrivateConnectionService.IsCurrent ? PrivateConnectionService.Connections : ConnectionManager.Connections;
			Connection connection = Source.CurrentConnection;
			Connection[] currentConnections = Source.CurrentConnections;
			ITreeListNode[] currentSelectedNodes = null;
			if (IsTreeSource)
			{
				if (this.TreeSource != null)
				{
					currentSelectedNodes = this.TreeSource.CurrentSelectedNodes;
				}
			}

			if (connection != null)
			{
				// Opens the picker on the current connection's group, or on root (empty string)
				// when there is no current connection.
				selectGroupController.LoadConnectionList(connection.Group, connections);
			}
			else
			{
				selectGroupController.LoadConnectionList(string.Empty, connections);
			}

            if (DialogHelper.RunSheetForController(selectGroupController) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

			string newGroup = StringUtils.NullToEmpty(selectGroupController.CurrentGroup);

            // An empty path means root, which needs the separate CanAddInRoot permission.
            if (string.IsNullOrEmpty(newGroup))
            {
				if (!RootConnectionService.CanAddInRoot)
				{
					var ret = UIHelper.ShowErrorMessage(MsgResources.ShowAccessDeniedInRoot);
					return;
				}
            }

			CanSaveResult canAdd = SecurityService.CanAddInGroup(newGroup);
			if (!canAdd.Result)
			{
				UIHelper.ShowCanSaveReasonMessage(canAdd);
				return;
			}

			List<Connection> movedConnections = new List<Connection>();

			if (IsTreeSource)
			{
				if (this.TreeSource != null)
				{
					if (currentSelectedNodes == null || currentSelectedNodes.Length == 0)
					{
						return;
					}

					// First pass: only group nodes are moved; nodes tagged with an int or a
					// Connection are skipped. Group moves run first so that their connections are
					// recorded in movedConnections.
					foreach (TreeListNode currentSelectedNode in currentSelectedNodes)
					{
						if (currentSelectedNode != null)
						{
							if (currentSelectedNode.Tag is int || currentSelectedNode.Tag is Connection)
							{
								continue;
							}

							this.MoveGroupToAnotherGroup(newGroup, currentSelectedNode, movedConnections);
						}
					}

					// Second pass: individually selected sessions are moved. Any that were already
					// moved with a group above are skipped through the shared list.
					foreach (ITreeListNode currentSelectedNode in currentSelectedNodes)
					{
						if (currentSelectedNode.Tag is Connection c)
						{
							MoveSessionToAnotherGroup(newGroup, c, movedConnections);
						}
					}
				}
			}
			else
			{
				// For a non-tree source, every current connection is moved.
				foreach (Connection c in currentConnections)
				{
					MoveSessionToAnotherGroup(newGroup, c, movedConnections);
				}
			}

			Source.RefreshView();

			// Falls back to the main form's tree when this menu has no tree source of its own, so
			// the new group can still be selected and expanded.
			var selector = this.TreeSource ?? ((IMainForm)MasterForm).TreeSource;

			if (selector != null)
			{
				selector.SelectGroup(newGroup);
				selector.ExpandGroup(newGroup);
			}
		}

		private void OnOpenedProcessActionMenuItemOnClick(object menu, EventArgs e)
		{
		}

		private void OnSessionActionMenuItemOnClick(object menu, EventArgs e)
		{
		}

		/// <summary>
		/// Returns null when nothing is selected, or when no refreshed connection supports batch
		/// edit (after showing a message). Returns an empty array when the refresh yields nothing
		/// or ValidateBatchEdit fails. Otherwise it returns the supported connections, or all
		/// refreshed ones when checkSupport is false. Callers can therefore tell "nothing to do"
		/// (null) apart from "aborted" (empty).
		/// </summary>
		private Connection[] PrepareBatchEdit(bool checkSupport, bool useSelection = false)
		{
			Connection[] connections = Source.CurrentConnections;
			if (connections.IsNullOrEmpty())
			{
				return null;
			}

			// Connections are re-read through ConnectionManager first, so the support check and
			// the returned array use the refreshed instances.
			var ret = ConnectionManager.RefreshConnections(connections);
			Connection[] select = ret.Connections;
			if (select.IsNullOrEmpty())
			{
				return new Connection[0];
			}

			List<Connection> connectionList = new List<Connection>();

			if (checkSupport)
			{
				connectionList.Clear();
				foreach (Connection c in select)
				{
					if (ConnectionTypeService.SupportBatchEdit(c.ConnectionType, c.ConnectionSubType))
						connectionList.Add(c);
				}

				if (connectionList.Count == 0)
				{
					UIService.ShowMessage(MsgResources.BatchEditIsNotSupportedForAnySelectedTypeOfSession);
					return null;
				}

				Connection[] supported = connectionList.ToArray();

				if (!ValidateBatchEdit(select))
				{
					return new Connection[0];
				}

				return supported;
			}

			return select;
		}

        [Foundation.Export("SessionTool_Click:")]
        void SessionTool_Click(Foundation.NSObject sender)
        {
            // Unlike most exported actions, this one forwards the sender, because the macro to run
            // is read from the menu item's Tag.
            SessionTool_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the session tool stored as a Connection in the clicked item's Tag. It does nothing
        /// unless the sender is an IToolStripMenuItem with a Connection Tag.
        /// </summary>
        private void SessionTool_Click(object sender, EventArgs e)
        {
			if (!(sender is IToolStripMenuItem menu))
			{
				return;
			}

			Connection currentConnection = Source.CurrentConnection;
			Connection currentConnectionWGroup = Source.CurrentConnectionWithGroup;
			Connection[] currentConnections = Source.CurrentConnections;
			
			if (!(menu.Tag is Connection connectionMacro))
            {
				return;
            }

            if (connectionMacro.Tools.ConnectionType == SessionToolConnectionType.MacroCommand)
            {
                // When the macro asks for a command line, a cancelled prompt aborts the run.
                // Otherwise a clone gets the typed command line, so the Connection held in
                // menu.Tag keeps its own.
                if (connectionMacro.Terminal.PromptForCommandLine)
                {
                    var dialog = new PromptCommandLineViewController(connectionMacro.CommandLine);
                    if (DialogHelper.RunSheetForController(dialog) != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }

                    connectionMacro = connectionMacro.Clone(false, false);
                    connectionMacro.CommandLine = dialog.CommandLine;
                }
            }
            
			// A single current connection (with group), other than a MultiRDPSession, runs the
			// macro directly on Source.CurrentConnection and skips the batch path.
			if (currentConnectionWGroup != null && currentConnectionWGroup.ConnectionType != ConnectionType.MultiRDPSession)
            {
				ActionManager.ExecuteMacroScript(currentConnection, connectionMacro);
				return;
			}

			var sessionTable = new List<Connection>();
			// Batch path: only connections for which the tool is visible are kept. Zero shows a
			// message; exactly one runs without asking; two or more open a sheet, and only the
			// connections chosen there are run.
			foreach (var c in currentConnections)
            {
                if (SessionToolManager.IsSessionToolVisible(c, connectionMacro))
                {
					sessionTable.Add(c);
				}
			}

            if (sessionTable.Count == 0)
            {
                UIHelper.ShowMessage(MsgResources.NoValidConnectionFound);
                return;
            }

            if (sessionTable.Count == 1)
            {
				ActionManager.ExecuteMacroScriptBatch(sessionTable.ToArray(), connectionMacro);
				return;
			}

            var controller = new SelectBatchMacroScriptSessionsViewController(connectionMacro.Name, sessionTable.ToArray());

            if (DialogHelper.RunSheetForController(controller) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            ActionManager.ExecuteMacroScriptBatch(controller.SelectedConnections, connectionMacro);
		}

		/// <summary>
		/// Sets menu texts and visibility from the selection count and the selection states.
		/// Example: three connections selected under a group, one of them opened, gives the open
		/// item its group format with 2 (the unopened count) and the delete item its format with 3.
		/// </summary>
		private void SetControlLabels(Connection[] currentConnections, ConnectionControlStates states)
		{
			MnuPlayList.Visible = OptionManager.Options.IsPlaylist;
			MnuCreatePlayList.Visible = true;
			MnuAddToPlayList.Visible = true;

			// Only MnuEditConnection changes between these branches; both override items get the
			// same text either way.
			if (states.IsGroupSelected && !states.IsRootSelected)
			{
				MnuEditConnection.Text = UIResources.mnuEditConnection_Group;
				MnuEditConnectionOverride.Text = UIResources.mnuEditConnectionOverride;
				MnuEditConnectionLocalOverride.Text = UIResources.mnuEditConnectionLocalOverride;
			}
			else
			{
				MnuEditConnection.Text = UIResources.mnuEditConnection;
				MnuEditConnectionOverride.Text = UIResources.mnuEditConnectionOverride;
				MnuEditConnectionLocalOverride.Text = UIResources.mnuEditConnectionLocalOverride;
			}

			int connectionCount = currentConnections.Length;
			int notOpenConnectionCount = currentConnections.Count(c => !OpenedConnectionManager.IsOpened(c));
			if (connectionCount > 1)
			{
				MnuSaveAsTemplate.Text = UIResources.mnuSaveAsTemplateGroup;

				MnuAddToPlayList.Text = string.Format(UIResources.mnuAddToPlayList_MultiSelect, connectionCount);
				MnuAddToPlayList.Visible = true;

				if (states.IsGroupSelected)
				{
					MnuOpenConnection.Text = string.Format(UIResources.mnuOpenConnection_GroupMultiSelect, notOpenConnectionCount);
					MnuDeleteConnection.Text = string.Format(UIResources.mnuDeleteConnection_GroupMultiSelect, connectionCount);
					MnuRenameConnection.Text = UIResources.mnuRenameConnection_Group;
					MnuExportRDMConnection.Text = UIResources.mnuExportRDMConnection_Group;
				}
				else
				{
					MnuOpenConnection.Text = string.Format(UIResources.mnuOpenConnection_MultiSelect, connectionCount);
					MnuDeleteConnection.Text = string.Format(UIResources.mnuDeleteConnection_MultiSelect, connectionCount);
					MnuRenameConnection.Text = UIResources.mnuRenameConnection;
					MnuExportRDMConnection.Text = string.Format(UIResources.mnuExportRDMConnection_MultiSelect, connectionCount);
				}
			}
			else
			{
				MnuSaveAsTemplate.Text = UIResources.mnuSaveAsTemplate;
				MnuOpenConnection.Text = UIResources.mnuOpenConnection;
				MnuExportRDMConnection.Text = UIResources.mnuExportRDMConnection;

				// With zero or one selection, create-playlist and add-to-playlist are shown only
				// for exactly one connection.
				MnuCreatePlayList.Visible = (connectionCount == 1);

				MnuAddToPlayList.Text = UIResources.mnuAddToPlayListOneEntry;
				MnuAddToPlayList.Visible = connectionCount == 1;

				// No connection selected but a group connection present: delete and rename use
				// their group labels.
				if ((currentConnections.Length == 0) && !Source.CurrentGroupConnection.IsNull())
				{
					MnuDeleteConnection.Text = UIResources.mnuDeleteConnection_Group;
					MnuRenameConnection.Text = UIResources.mnuRenameConnection_Group;
				}
				else
				{
					MnuDeleteConnection.Text = UIResources.mnuDeleteConnection;
					MnuRenameConnection.Text = UIResources.mnuRenameConnection;
				}
			}
		}


		[Foundation.Export("SortEntriesClick:")]
		void SortEntriesClick(Foundation.NSObject sender)
		{
			this.SortEntriesClick(null, EventArgs.Empty);
		}

		private void SortEntriesClick(object sender, EventArgs e)
		{
			// Sorting is refused with an error when the controller reports ConnectionsOverflow.
			// Otherwise the view is refreshed after the sheet closes, whatever the sheet's result.
			SortEntriesViewController sortEntriesViewController = new SortEntriesViewController(Source.CurrentConnections, Source.CurrentGroupConnection);
			if (sortEntriesViewController.ConnectionsOverflow)
			{
				UIService.ShowErrorMessage(MsgResources.ThereAreTooManyConnectionsToSortInThisGroup, false);
				return;
			}
            DialogHelper.RunSheetForController(sortEntriesViewController);
            Source.RefreshView(false);
		}

		/// <summary>
		/// Outside Normal mode the favorite item is always shown; in Normal mode the user option
		/// decides. The properties and playlist checks below follow the same rule.
		/// </summary>
		private bool VisibleFavoriteOption()
		{
			if (this.Mode != SessionMenuMode.Normal)
				return true;

			return OptionManager.Options.ContextMenuIncludeFavorite;
		}

		private bool VisiblePropertiesOption()
		{
			if (this.Mode != SessionMenuMode.Normal)
				return true;

			return OptionManager.Options.ContextMenuIncludeProperties;
		}


		[Foundation.Export("mnuCreatePlayList_Click:")]
		void mnuCreatePlayList_Click(Foundation.NSObject sender)
		{
			mnuCreatePlayList_Click(null, EventArgs.Empty);
		}

		private void mnuCreatePlayList_Click(object sender, EventArgs e)
		{
			// Needs at least one selected connection.
			if (Source.CurrentConnections.Length == 0)
				return;

			CreatePlayList();
		}


		[Foundation.Export("mnuStatusEdit_Click:")]
		void mnuStatusEdit_Click(Foundation.NSObject sender)
		{
			mnuStatusEdit_Click(null, EventArgs.Empty);
		}

		/// <summary>
		/// Permission is checked only against Source.CurrentConnectionWithGroup, though the status
		/// edit is applied to all CurrentConnectionsWithGroups. A refusal shows the reason and
		/// stops before any change.
		/// </summary>
		private void mnuStatusEdit_Click(object sender, EventArgs e)
		{
			Connection currentConnection = Source.CurrentConnectionWithGroup;
			Connection[] currentConnections = Source.CurrentConnectionsWithGroups;

			CanSaveResult canEdit = SecurityService.CanEdit(currentConnection);
			if (!canEdit.Result)
			{
				UIHelper.ShowCanSaveReasonMessage(canEdit);
				return;
			}

			ConnectionStatusUIManager.StatusEdit(currentConnections);

			// Refreshes connections after the change, with only the fourth flag set.
			ActionManager.RefreshConnections(false, false, false, true);
		}


		[Foundation.Export("mnuStatus_Click:")]
		void mnuStatus_Click(Foundation.NSObject sender)
		{
			// Forwards the sender, because the handler reads the chosen ConnectionStatusDescriptor
			// from the sender's Tag.
			this.mnuStatus_Click(sender, EventArgs.Empty);
		}

		private void mnuStatus_Click(object sender, EventArgs e)
		{
			Connection currentConnection = Source.CurrentConnectionWithGroup;
			Connection[] currentConnections = Source.CurrentConnectionsWithGroups;

			CanSaveResult canEdit = SecurityService.CanEdit(currentConnection);
			if (!canEdit.Result)
			{
				UIHelper.ShowCanSaveReasonMessage(canEdit);
				return;
			}

			// The status to apply comes from the clicked item's Tag and is applied to every
			// current connection with groups.
			ConnectionStatusDescriptor status = ((sender as ToolStripMenuItem).Tag as ConnectionStatusDescriptor);
			ConnectionStatusUIManager.StatusClick(status, currentConnections);

			ActionManager.RefreshConnections(false, false, false, true);

		}

		private bool VisiblePlayListOption()
		{
			if (this.Mode != SessionMenuMode.Normal)
				return true;

			return OptionManager.Options.ContextMenuIncludePlayList;
		}


	}
}
