/*
 * Static handlers behind the application's commands: refactoring batches, typing macros, shutdown,
 * export of connections and documents, opening and reconnecting connections, and account links.
 * Most methods check their inputs, hand the work to other managers such as ConnectionManager,
 * OpenedConnectionManager, UIService and DialogHelper, and then refresh the main window.
 * ExportAllConnections, ExportConnections and ExportCurrentConnections each show an export-mode
 * dialog and call Export from its callback, passing the encryption password only when the chosen
 * mode is Selected. Shutdown runs through ExitApplication, which uses IsClosing to stop re-entry,
 * and ForceClose, which sets CanClose before it tears down views and connections. The open methods
 * run inside a SetControlStatesDisabler and call SetConnectionDefaultCredentialUsed before
 * ConnectConnections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AppKit;
using Core;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager;
using RemoteDesktopManager.AddOn;
using Application = Daldevel.RemoteDesktopManager.Services.Application;
using Path = System.IO.Path;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		/// <summary>
		/// Returns false and changes nothing when either argument is null or when the action's own
		/// Execute rejects the current connections. Otherwise it applies the added, edited and
		/// deleted lists in that order inside one data-source batch and returns true.
		/// </summary>
		public static bool ExecuteRefactoring(RefactoringAction refactoringAction, IConnectionSource source)
		{
			if (refactoringAction == null || source == null)
			{
				return false;
			}

			// Captures the source's current selection so the action computes its changes against
			// it.
			var currentConnectionsStates = new ConnectionControlStates(source);

			if (!refactoringAction.Execute(currentConnectionsStates.CurrentConnections))
			{
				return false;
			}

			// The flag is read once, so the EndBatch in finally targets the same data source that
			// BeginBatch opened.
			bool isPrivateDataSource = PrivateConnectionManager.IsCurrent;

			if (isPrivateDataSource)
			{
				PrivateConnectionManager.PrivateDataSource.BeginBatch();
			}
			else
			{
				ConnectionManager.DataSource.BeginBatch();
			}

			try
			{
				// The progress maximum is the total of the three lists, and each loop increments
				// once per connection. For example, 2 added, 1 edited and 3 deleted give 6 steps,
				// and the bar reaches its maximum after the last delete.
				WaitProgressWindow.ShowToolWindow(MsgResources.RefactoringEntries,
					refactoringAction.AddedConnection.Length + refactoringAction.EditedConnection.Length + refactoringAction.DeletedConnection.Length, waitForm =>
					{
						foreach (Connection connection in refactoringAction.AddedConnection)
						{
							waitForm.IncrementProgress();
							ConnectionManager.AddConnection(connection);

							if (isPrivateDataSource)
							{
								// For the private data source, the cached Connections array is
								// rebuilt from the source's children after each add so that it
								// includes the new entry.
								PrivateConnectionManager.Connections = PrivateConnectionManager.PrivateDataSource.Children.ToArray();
							}

							waitForm.AdditionalStatus = String.Concat(UIResources.lblRefactorEntryAddText, connection.NameExpanded);
						}

						foreach (Connection connection in refactoringAction.EditedConnection)
						{
							waitForm.IncrementProgress();
							ConnectionManager.EditConnection(connection, connection);
							waitForm.AdditionalStatus = String.Concat(UIResources.lblRefactorEntryEditText, connection.NameExpanded);
						}

						foreach (Connection connection in refactoringAction.DeletedConnection)
						{
							waitForm.IncrementProgress();
							ConnectionManager.DeleteConnection(connection);
							waitForm.AdditionalStatus = String.Concat(UIResources.lblRefactorEntryDeleteText, connection.NameExpanded);
						}
					}, null);
			}
			finally
			{
				// The batch is closed in finally, so it ends even when the progress window or a
				// save throws.
				if (isPrivateDataSource)
				{
					PrivateConnectionManager.PrivateDataSource.EndBatch();
				}
				else
				{
					ConnectionManager.DataSource.EndBatch();
				}
			}

			((IConnectionSource)MainForm).RefreshView(false);

			// Selection changes only when the action names connections to select. An empty list
			// keeps the current selection.
			if (refactoringAction.ToSelectConnection.Length > 0)
			{
				source.SelectConnections(refactoringAction.ToSelectConnection);
			}

			return true;
		}

		/// <summary>
		/// Returns silently for a null or unsupported connection. If the target is closed and the
		/// caller's connection has AutomaticallyOpenTargetConnection set, the target is opened
		/// first, and a failed open stops here. Without a caller connection, a closed target
		/// continues unopened.
		/// </summary>
		public static void ExecuteTypingMacro(Connection currentConnection, ExecuteMacroScriptMode mode, Connection connection = null)
		{
			if (currentConnection == null)
			{
				return;
			}

			if (!ConnectionTypeService.IsSupported(currentConnection))
				return;

			if (!OpenedConnectionManager.IsOpened(currentConnection))
			{
				if (connection != null)
				{
					if (connection.Tools.AutomaticallyOpenTargetConnection)
					{
						if (ConnectionManager.OpenConnection(currentConnection, OpenConnectionMode.None) == null)
						{
							return;
						}
					}
				}
			}

			// Embedded session tools go to ExecuteMacroScript with a copy of the entry. The tool's
			// parent is used as the host when it has one; otherwise the caller's connection, which
			// may be null, is passed.
			if (currentConnection.ConnectionType == ConnectionType.SessionToolEmbedded)
			{
				if (currentConnection.Parent != null)
				{
					connection = currentConnection.Parent;
				}

				ExecuteMacroScript(connection, currentConnection.Copy(null), mode);
				return;
			}

			if (ConnectionStatusUIManager.ProcessStatus(currentConnection, true) == false)
			{
				return;
			}

			// There is nothing to type when the entry has neither inline macro text nor a macro
			// ID.
			if (string.IsNullOrEmpty(currentConnection.Events.AfterConnectionTypingMacro))
			{
				if (string.IsNullOrEmpty(currentConnection.Events.AfterConnectionTypingMacroID))
				{
					return;
				}
			}

			// The script mode is applied before the macro runs, and the entry is touched only
			// afterwards.
			SessionToolManager.ProcessExecuteScriptMode(mode);
			EventManager.ExecuteTypingMacro(currentConnection);

			DataEntryConnectionTypeService.TouchExecuteTypingMacro(currentConnection, null);
		}

		/// <summary>
		/// IsClosing stops re-entry: a second call while one is in progress, or a main form whose
		/// CanQuit returns false, only plays the notification sound.
		/// </summary>
		public static void ExitApplication(bool saveOpenedConnections = true)
		{
			if (IsClosing || (MainForm != null && MainForm.CanQuit() == false))
			{
				notificationSound.Play();
				return;
			}

			IsClosing = true;

			try
			{
				// The quit confirmation is skipped and ForceClose runs directly when exit
				// confirmation is off or either opened-connection condition holds. ForceClose then
				// shows its own prompt for opened or checked-out sessions.
				if (OptionManager.Options.ConfirmExit == false || OpenedConnectionManager.HasOpenedConnectionOnClose() || OptionManager.Options.CheckOpenedConnectionOnClose)
				{
					ForceClose();
					return;
				}

				// Button2 makes No the default answer, so pressing Enter does not quit.
				if (MessageBox.Show(string.Format(MsgResources.DoYouWantToQuit, ApplicationManager.ApplicationName), string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					ForceClose(true, saveOpenedConnections);
				}
			}
			finally
			{
				// IsClosing is reset in finally, so a declined quit or an exception still lets a
				// later exit attempt run.
				IsClosing = false;
			}
		}

		public static void ExpandAll(ITreeConnectionSource owner)
		{
			if (owner == null)
			{
				return;
			}
			owner.ExpandAll();
		}

		/// <summary>
		/// Exports the whole tree of the current data source, private or shared. Every connection
		/// is collapsed before the dialog, and an empty tree returns without showing anything.
		/// </summary>
		public static void ExportAllConnections(bool isXml)
		{
			Connection[] conntions;

			if (PrivateConnectionManager.IsCurrent)
				conntions = PrivateConnectionManager.Connections;
			else
				conntions = ConnectionManager.Connections;


			if (conntions.Length == 0)
				return;

			conntions.ForEach(connection => connection.Expanded = false);

			UIService.ShowSelectExportMode(isXml, string.Empty, modeResult =>
				{
					if (modeResult.Result == DialogResult.OK)
					{
						modeResult.ExportFilePath = FileManager.EnsureConnectionFileExtension(modeResult.ExportFilePath);

						// In Selected mode the list is exported directly, with Expanded set only
						// when there is exactly one connection. A one-entry tree is exported
						// expanded; a three-entry tree is exported collapsed.
						if (modeResult.ExportMode == ExportConnectionsMode.Selected)
						{
							bool expand = conntions.Length == 1;

							foreach (Connection connection in conntions)
							{
								connection.Expanded = expand;
							}

							Export(modeResult.ExportFilePath, conntions, modeResult.EncryptionWith64, modeResult.ExportMode == ExportConnectionsMode.Selected ? modeResult.EncryptionPassword : String.Empty);
							return;
						}

						// Other modes export only the entries that pass the dialog's ExportFilter.
						// When there is no filter, nothing is exported.
						IEnumerable<Connection> connections = conntions.ToArray();

						IEnumerable<Connection> filteredConnections = null;

						if (modeResult.ExportFilter != null)
						{
							filteredConnections = connections.Where(modeResult.ExportFilter);
						}

						if (filteredConnections != null)
						{
							Export(modeResult.ExportFilePath, filteredConnections, modeResult.EncryptionWith64, modeResult.ExportMode == ExportConnectionsMode.Selected ? modeResult.EncryptionPassword : String.Empty);
						}
					}
				});
		}

		/// <summary>
		/// Only the first connection of the array is exported. The rest matter only in Selected
		/// mode, where all are collapsed and then the first is expanded. The optional NSWindow is
		/// converted so the dialog can attach to it.
		/// </summary>
		public static void ExportConnections(Connection[] connections, bool isXml = false, NSWindow window = null)
		{
			if (ArrayUtils.IsNullOrEmpty(connections))
				return;

			IWindow iWindow = null;
			if (window != null)
				iWindow = window.ToIWindow();

			UIService.ShowSelectExportMode(isXml, connections[0].Name, modeResult =>
				{
					if (modeResult.Result == DialogResult.OK)
					{
						modeResult.ExportFilePath = FileManager.EnsureConnectionFileExtension(modeResult.ExportFilePath);

						Connection[] selectedConnections = { connections[0] };

						string pwd = String.Empty;
						bool encrypt = false;

						if (modeResult.ExportMode == ExportConnectionsMode.Selected)
						{
							foreach (Connection connection in connections)
							{
								connection.Expanded = false;
							}

							selectedConnections[0].Expanded = true;

							pwd = modeResult.EncryptionPassword;
							encrypt = modeResult.EncryptionWith64;
						}

						Export(modeResult.ExportFilePath, selectedConnections, modeResult.EncryptionWith64, modeResult.ExportMode == ExportConnectionsMode.Selected ? modeResult.EncryptionPassword : String.Empty);
					}
				}, iWindow);
		}

		/// <summary>
		/// The suggested file name is the selected entry's expanded name with invalid characters
		/// replaced, or FileManager.GetFileName of the current group when a group is selected. The
		/// default extension is appended and swapped for the XML extension in XML mode.
		/// </summary>
		public static void ExportCurrentConnections(IConnectionSource source, bool isXml)
		{
			if (ArrayUtils.IsNullOrEmpty(source.CurrentConnectionsWithGroups))
			{
				return;
			}

			string name = FileManager.ReplaceInvalidChars(source.CurrentConnectionWithGroup.NameExpanded);

			if (source.IsGroupSelected)
			{
				name = FileManager.GetFileName(source.CurrentGroup);
			}

			var connections = source.CurrentConnectionsWithGroups;

			string path = name + ApplicationManager.Descriptor.DefaultExtension;
			if (isXml)
			{
				path = Path.ChangeExtension(path, Consts.FileExtensions.XmlExtension);
			}

			UIService.ShowSelectExportMode(isXml, path, modeResult =>
				{
					if (modeResult.Result != DialogResult.OK)
					{
						return;
					}

					bool encrypt = false;
					string password = String.Empty;

					// Encryption settings are forwarded only in Selected mode; other modes export
					// with encryption off and an empty password.
					if (modeResult.ExportMode == ExportConnectionsMode.Selected)
					{
						encrypt = modeResult.EncryptionWith64;
						password = modeResult.EncryptionPassword;
					}

					Export(modeResult.ExportFilePath, connections, encrypt, password);
				});
		}

		/// <summary>
		/// Requires export permission and a non-null array; an empty array shows a message sheet
		/// instead. A single entry that is not a data entry opens the single-connection export
		/// dialog, and several entries open the multi-connection dialog preloaded with them. modal
		/// picks a blocking sheet whose result is handled at once, or a non-modal sheet that calls
		/// the same handler later.
		/// </summary>
		public static void ExportDataEntry(ConnectionExportType connectionExportType, Connection[] connections, NSWindow window = null, bool modal = true)
		{
			if (!SecurityManager.CanExport)
            {
				return;
            }

			if (connections == null)
            {
				return;
            }

			if (!connections.Any())
			{
				UIService.ShowNsSheet(MsgResources.NoDataEntryFoundToExport, MessageBoxButtons.OK, null, window);
				return;
			}

			// Everything is collapsed first; the multi-connection path re-expands only the main
			// connections the user chose.
			connections.ForEach(connection => connection.Expanded = false);

			Connection[] exportConnections = new Connection[] { };
			string title = string.Empty;

			if (connections.Length == 1)
			{
				if (connections[0].ConnectionType == ConnectionType.DataEntry)
				{
					exportConnections = connections;
					title = UIResources.ExportDocument;
					return;
				}
				else
				{
					var viewController = new ExportSingleConnectionViewController(connectionExportType);
					Action<DialogResult> capture = dr =>
					{
						if (dr == DialogResult.OK)
						{
							// A chosen main connection takes priority over the controller's
							// connection list.
							if (viewController.MainConnection != null)
							{
								ExportConnections(new Connection[] { viewController.MainConnection }, connectionExportType, null, window);
								return;
							}

							ExportConnections(viewController.Connections, connectionExportType, null, window);
						}
					};

					if (modal)
					{
						capture(DialogHelper.RunSheetForController(viewController, window));
					}
					else
					{
						DialogHelper.RunNonModalSheetForController(viewController, window, capture);
					}

					return;
				}
			}
			else
			{
				var viewController = new ExportConnectionsViewController(connectionExportType);
				viewController.LoadConnections(connections);
				Action<DialogResult> capture = dr =>
				{
					if (dr == DialogResult.OK && viewController.MainConnections != null)
					{
						// The chosen entries are marked expanded before they are exported.
						viewController.MainConnections.ForEach(c => c.Expanded = true);
						
						ExportConnections(viewController.MainConnections, connectionExportType, null, window);
					}
				};

				if (modal)
				{
					capture(DialogHelper.RunSheetForController(viewController, window));
				}
				else
				{
					DialogHelper.RunNonModalSheetForController(viewController, window, capture);
				}

				return;
			}
		}

		/// <summary>
		/// Returns Cancel for a null or non-document entry, for an unknown document type, and,
		/// while offline, for documents stored in the data source. Otherwise a save panel filtered
		/// by the document type collects a path, and ExportDocument writes to it.
		/// </summary>
		public static ExportDocumentResult ExportDocumentAs(Connection connection, bool openFolder = true)
		{
			if (connection == null || connection.ConnectionType != ConnectionType.Document)
            {
				return ExportDocumentResult.Cancel;
            }

			var documentType = DocumentTypeService.Find(connection);

			if (documentType == null)
			{
				return ExportDocumentResult.Cancel;
			}

			if (OfflineManager.IsOffline)
            {
				if(connection.Document.DocumentDataMode == DocumentDataMode.DataSourceDocument)
                {
					return ExportDocumentResult.Cancel;
				}
            }

			// result stays NoError unless the panel callback runs and assigns the outcome of
			// ExportDocument.
			var result = ExportDocumentResult.NoError;

			DialogHelper.ShowSavePanel(documentType.Filter, string.Empty, false, true, path =>
				{
					var exportResult = ExportDocument(connection, path);
					// The entry is touched with TouchMode.Export, and its folder opened, only on
					// success.
					if (exportResult == ExportDocumentResult.NoError)
					{
						connection.TouchAsync(TouchMode.Export);

						if (openFolder)
							GeneralManager.OpenFolderInFileExplorer(Path.GetDirectoryName(path));
					}
					result = exportResult;
				}, false);


			return result;
		}

		/// <summary>
		/// Returns false when the user answers No or when CanClose is already set. Otherwise it
		/// saves state, tears down views and connections, shuts the application down when exit is
		/// true, and returns true.
		/// </summary>
		public static bool ForceClose(bool exit = true, bool saveOpenedConnections = true)
		{
			// The opened-session and checked-out checks run only when their options are on; the
			// recording check is always made.
			bool hasOpenedConnectionOnClose = OptionManager.Options.CheckOpenedConnectionOnClose && OpenedConnectionManager.HasOpenedConnectionOnClose();
			bool hasRecordingConnectionOnClose = Daldevel.RemoteDesktopManager.RecorderManager.Recorders.Count > 0;
			bool hasCheckedOutEntriesOnClose = OptionManager.Options.CheckCheckedOutConnectionOnClose && ConnectionStateManager.HasCheckedOutEntriesByUser(SecurityManager.UserInfoID);

			if (hasOpenedConnectionOnClose || hasRecordingConnectionOnClose || hasCheckedOutEntriesOnClose)
			{
				string questionText = String.Empty;
				// Recording takes precedence over opened sessions in the message, and the
				// checked-out note is appended after a space. Recording plus checked-out entries
				// gives both texts joined by one space.
				if (hasRecordingConnectionOnClose)
					questionText += UIResources.lblSessionsAreBeingRecorded;
				else if (hasOpenedConnectionOnClose)
					questionText += UIResources.lblSessionsAreOpened;
				if(hasCheckedOutEntriesOnClose)
                {
					if (!string.IsNullOrEmpty(questionText))
						questionText += " ";
					questionText += UIResources.lblSessionsAreCheckedOut;
				}
				// The third button is offered only for opened or checked-out entries. A Cancel
				// result turns both checks off, saves the options and continues closing; No
				// aborts, and any other result continues.
				DialogResult doNotAskAgain = UIService.ShowThreeButtonDecisionDialog(null, UIResources.lblDoYouReallyWantToCloseTheApplication, UIResources.butYes, UIResources.butNo, (hasOpenedConnectionOnClose || hasCheckedOutEntriesOnClose) ? UIResources.butCloseAndDontAskAgain : string.Empty, questionText);
				if (doNotAskAgain == DialogResult.Cancel)
				{
					OptionManager.Options.CheckOpenedConnectionOnClose = false;
					OptionManager.Options.CheckCheckedOutConnectionOnClose = false;
					OptionManager.SaveOptions(false);
				}
				else if (doNotAskAgain == DialogResult.No)
				{
					return false;
				}
			}

			// CanClose is set below once teardown starts, so a second call returns false instead
			// of repeating the teardown.
			if (CanClose)
			{
				return false;
			}

			// Tree state, opened connections, the default data source and options are saved before
			// CanClose is set and before connections are terminated.
			MainForm.SaveTreeState();

			if (saveOpenedConnections)
			{
				PlayListManager.SaveOpenedConnections();
			}

			if (OptionManager.Options.ReOpenLastDatasource)
			{
				SetDefaultDatasource();
			}

			MainForm.SaveOptions();

			CanClose = true;

			TrayiconManager.Hide();
			EmbeddedViewManager.CloseAllEmbeddedView();
			OpenedConnectionManager.Terminate();

			// With exit false, teardown still happens but the application keeps running.
			if (exit)
			{
				ApplicationManager.IsClosing = true;
				Application.Shutdown();
			}

			return true;

		}

		public static void ForgotRDMOPassword()
		{
			TrackingManager.OpenUrl(LinkConsts.RDMOForgotPassword);
		}

		/// <summary>
		/// InNewWindow opens a copy with alternate host disabled in mode None, which leaves the
		/// original entry untouched. Other modes open the entry itself with the requested mode.
		/// Returns null for a null entry.
		/// </summary>
		public static ConnectionResult OpenConnection(Connection currentConnection, OpenConnectionMode openConnectionMode)
		{
			using (new SetControlStatesDisabler(true))
			{
				if (currentConnection == null)
                {
					return null;
                }

				if (openConnectionMode == OpenConnectionMode.InNewWindow)
				{
					Connection connection = currentConnection.Copy(null);
					connection.AlternateHostMode = AlternateHostMode.Disabled;
					SetConnectionDefaultCredentialUsed(connection);
					var result = ConnectConnections(new[] { connection }, OpenConnectionMode.None, MainForm);
					SetConnectionDefaultCredentialUsed(connection);
					return result;
				}
				else
				{
					SetConnectionDefaultCredentialUsed(currentConnection);
					var result = ConnectConnections(new[] { currentConnection }, openConnectionMode, MainForm);
					SetConnectionDefaultCredentialUsed(currentConnection);
					return result;
				}
			}
		}

		/// <summary>
		/// Opens the source's current selection after FilterByOpenConnectionMode. The current
		/// connection drives the credential setup and the view-state step that follows. Returns
		/// null when there is no source or no current connection.
		/// </summary>
		public static ConnectionResult OpenConnections(OpenConnectionMode openConnectionMode, IConnectionSource source, bool checkOpenedConnection = false)
		{
			using (new SetControlStatesDisabler(true))
			{
				if (source == null || source.CurrentConnection == null)
				{
					return null;
				}

				var connection = source.CurrentConnection;

				Connection[] connections = source.CurrentConnections;

				connections = FilterByOpenConnectionMode(checkOpenedConnection, openConnectionMode, connections);

				SetConnectionDefaultCredentialUsed(connection);

				var result = ConnectConnections(connections, openConnectionMode, source);

				ProcessApplyViewStateMode(connection, openConnectionMode);

				return result;
			}
		}

		/// <summary>
		/// Works like the overload above but on an explicit array. Its first element, taken before
		/// filtering, drives the credential and view-state steps.
		/// </summary>
		public static ConnectionResult OpenConnections(Connection[] currentConnections, OpenConnectionMode openConnectionMode, IConnectionSource source, bool checkOpenedConnection = false)
		{
			using (new SetControlStatesDisabler(true))
			{
				if (ArrayUtils.IsNullOrEmpty(currentConnections))
				{
					return null;
				}

				var connection = currentConnections[0];

				currentConnections = FilterByOpenConnectionMode(checkOpenedConnection, openConnectionMode, currentConnections);

				SetConnectionDefaultCredentialUsed(connection);

				var connectionResult = ConnectConnections(currentConnections, openConnectionMode, source);

				ProcessApplyViewStateMode(connection, openConnectionMode);
				return connectionResult;
			}
		}

		/// <summary>
		/// Only connections with no parent are attached. Each one gets the parent's group, and
		/// optionally the parent's ID as credential source and an inherited VPN, before a clone of
		/// it is added as a child; the original object is modified as well. Returns the same
		/// parent.
		/// </summary>
		public static Connection ParentConnections(Connection parent, Connection[] connections, bool useParentCredentials, bool useInheritedVPN)
		{
			foreach (Connection child in connections)
			{
				if (child.Parent == null)
				{
					if (useParentCredentials)
					{
						child.CredentialConnectionID = parent.ID.ToString();
					}

					if (useInheritedVPN)
					{
						child.VPN = new VPNConnection();
						child.VPN.Mode = VPNMode.Inherited;
					}

					child.Group = parent.Group;

					parent.AddChild(child.Clone(false, true));
				}
			}

			return parent;

		}

		/// <summary>
		/// Does nothing unless the connection has an embedded view whose inner view is a VNC view.
		/// </summary>
		public static void PasteToVNCDistantMachine(Connection connection)
		{
			if (connection == null)
			{
				return;
			}
			IEmbeddedContainerView embeddedView = Services.UIService.FindEmbededViewFromConnection(connection);
			IVNCView vncView;
			if ((vncView = (((IFormConnectionContainer)embeddedView)?.EmbeddedView as IVNCView)) != null)
			{
				vncView.PasteToDistantClipboard();
			}
		}

		/// <summary>
		/// Fills an empty group from the source's current group. Group entries are also flagged
		/// credential-only or session-tool-only to match the source's root type.
		/// </summary>
		public static void PrepareAddConnection(IConnectionSource source, Connection connection)
		{
			if (source == null || connection == null)
			{
				return;
			}

			if (string.IsNullOrEmpty(connection.Group))
			{
				connection.Group = source.CurrentGroup;
			}

			if (connection.ConnectionType != ConnectionType.Group)
			{
				return;
			}

			if (source.RootType == ConnectionRootType.OnlyCredentials)
            {
				connection.GroupDetails.IsCredendialOnly = true;
				return;
            }

			if (source.RootType == ConnectionRootType.OnlySessionTools)
            {
				connection.GroupDetails.IsSessionToolOnly = true;
			}
		}


		public static void ProcessToolExecuteResult(Connection currentConnection, string toolName, IImage toolImage, ToolExecuteResult toolExecuteResult)
		{ }

		public static void RDMOEditAccount()
		{
			TrackingManager.OpenUrl(LinkConsts.RDMOEditAccount);
		}

		/// <summary>
		/// Control states are refreshed after login so commands reflect the new account state;
		/// RDMOLogout does the same.
		/// </summary>
		public static bool RDMOLogin(bool forcePromptLucid)
		{
			bool result = RDMOManager.Login(forcePromptLucid, false);
			MainForm.SetControlStates();

			return result;
		}

		public static void RDMOLogout()
		{
			RDMOManager.Logout(true);
			MainForm.SetControlStates();
		}

		/// <summary>
		/// An embedded view whose type supports embedded reconnect reconnects in place, unless the
		/// effective mode is CloseOpenConnection or CanFocusWhenReconnectMstc returns true. Every
		/// other case closes the entry and reopens it.
		/// </summary>
		public static void Reconnect(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			GeneralManager.DisableWindowFocus();

			try
			{
				IEmbeddedContainerView embeddedView = Services.UIService.FindEmbededViewFromConnection(connection);

				if (embeddedView != null)
				{
					if (((IFormConnectionContainer)embeddedView).EmbeddedView != null)
					{
						var props = ConnectionTypeService.Find(connection);
						// The entry's own reconnect mode wins; Default falls back to the global
						// RDP option.
						var mode = connection.ReconnectMode != ReconnectMode.Default ? connection.ReconnectMode : OptionManager.Options.RDPReconnectMode;

						// Embedded Rdp reconnect.
						if (props != null && props.SupportReconnectEmbedded && mode != ReconnectMode.CloseOpenConnection)
						{
							if (!CanFocusWhenReconnectMstc(connection))
							{
								((IFormConnectionContainer)embeddedView).EmbeddedView.Reconnect();
								return;
							}
						}
					}
				}

				// If the entry may not be closed, it is neither closed nor reopened.
				if (ConnectionManager.CanCloseConnection(connection) == false)
				{
					return;
				}

				ConnectionManager.CloseConnection(connection);

				// Blocks the calling thread for 500 ms between closing and reopening.
				Thread.Sleep(500);

				var openResult = OpenConnection(connection, OpenConnectionMode.None);
			}
			finally
			{
				// Window focus, disabled at the start, is restored in finally, including after the
				// early returns.
				GeneralManager.ResetWindowFocus(true);
			}
		}
	}
}
