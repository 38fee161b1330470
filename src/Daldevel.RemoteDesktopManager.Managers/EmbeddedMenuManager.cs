/*
 * Builds and maintains the context menu for embedded remote sessions with AppKit. InitMenus, run
 * once from the constructor, gives each item its icon, name, localized text and a command routed
 * back to this manager. Menus returns the top-level items in a fixed order, dropping hidden ones.
 * InternalSetControlStates recomputes each item's Visible, Enabled and Checked flags from
 * EmbeddedViewManager's current view and connection, so Menus reflects the last refresh. Clicks
 * come in through exported Objective-C selectors on NSObject overloads, which forward to
 * EventArgs-style handlers that act on the current connection or active tab through other
 * managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Derives shared refresh behaviour from BaseMenuManager. It overrides Menus and
	/// InternalSetControlStates, and keeps every menu item and separator as a field so they can be
	/// wired together once and reused on each opening.
	/// </summary>
	public class EmbeddedMenuManager : BaseMenuManager, IEmbeddedMenuManager
    {
		/// <summary>
		/// Holds the most recently constructed instance. It is set at the end of the constructor,
		/// after all items are initialized.
		/// </summary>
		private static EmbeddedMenuManager embeddedMenuManagerInstance;

		/// <summary>
		/// Public readonly item fields are created with the instance. InitMenus and InitBookmarks
		/// configure them in place, so references held by dropdowns and by Menus stay the same
		/// objects for the manager's lifetime.
		/// </summary>
		public readonly IToolStripMenuItem MnuAddToBroadcast = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuBookmark = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuBroadcastInput = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuCopyFromDistantMachine = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDisconnect = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDisconnectAll = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDisconnectAllExceptCurrent = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDuplicate = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGotoBookmark1 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGotoBookmark2 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGotoBookmark3 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGotoBookmark4 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGotoBookmark5 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGotoBookmark6 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGotoBookmark7 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGotoBookmark8 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGotoBookmark9 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuLocateInEntryList = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuLogOff = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuManageBroadcast = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuPasteToDistantMachine = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuProperties = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuReconnect = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRemoveFromBroadcast = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRenameTab = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRunTypingMacro = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSaveConnectionAs = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuScreenshot = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuScreenshotToClipboard = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuScreenshotToFile = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuScreenshotToFileAndOpen = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSetBookmark1 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSetBookmark2 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSetBookmark3 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSetBookmark4 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSetBookmark5 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSetBookmark6 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSetBookmark7 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSetBookmark8 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSetBookmark9 = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSettings = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSpecialCommand = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSplitHorizontally = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSplitVertically = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuToggleDocked = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuToggleFullscreen = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuToggleFullWorkAreaScreen = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuToggleKeyboardRedirection = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuTogglePinned = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuToggleShowFooter = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuToggleSmartSizing = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuToggleUndocked = new ToolStripMenuItem();

		/// <summary>
		/// Separators are private because only Menus places them; sepLocate is the only one whose
		/// visibility is toggled in InternalSetControlStates.
		/// </summary>
		private readonly ToolStripSeparator sepBroadcastInput = new ToolStripSeparator();
		private readonly ToolStripSeparator sepDisconnect = new ToolStripSeparator();
		private readonly ToolStripSeparator sepLayout = new ToolStripSeparator();
		private readonly ToolStripSeparator sepLocate = new ToolStripSeparator();
		private readonly ToolStripSeparator sepLogout = new ToolStripSeparator();
		private readonly ToolStripSeparator sepSpecialCommand = new ToolStripSeparator();
		private readonly ToolStripSeparator sepSplit = new ToolStripSeparator();

		/// <summary>
		/// Configures all items before publishing the instance to the static field, so the stored
		/// instance is never half-built.
		/// </summary>
		public EmbeddedMenuManager()
		{
			InitMenus();
			embeddedMenuManagerInstance = this;
		}

		/// <summary>
		/// Returns the top-level context menu in a fixed order, with separators typed as
		/// IToolStripMenuItem alongside the items. The result depends on the Visible flags from the
		/// last state refresh.
		/// </summary>
		public override IToolStripMenuItem[] Menus 
		{
			get 
			{
				// Toggle items such as smart sizing, keyboard redirection, pinned and footer are
				// not listed here. They are reached through MnuSettings, whose dropdown InitMenus
				// fills.
				var menus = new List<IToolStripMenuItem> {
					MnuDisconnect,
					MnuDisconnectAll,
					MnuDisconnectAllExceptCurrent,
					sepDisconnect,
					MnuLocateInEntryList,
					sepLocate,
					MnuReconnect,
					MnuLogOff,
					MnuCopyFromDistantMachine,
					MnuPasteToDistantMachine,
					sepLogout,
					MnuSettings,
					sepLayout,
					MnuBroadcastInput,
					sepBroadcastInput,
					MnuSaveConnectionAs,
					MnuDuplicate,
					MnuRenameTab,
					sepSplit,
					MnuSplitVertically,
					MnuSplitHorizontally
				};

				// Only visible entries survive. For example, with no current connection,
				// InternalSetControlStates hides MnuLocateInEntryList and sepLocate; with no
				// current view, it hides both split items, so they drop out of the array.
				return menus.Where(item => item.Visible).ToArray();
			}
		}

		public void AssignShortcuts()
		{
		}

		/// <summary>
		/// Recomputes item states from the current embedded view and its connection. Each flag is
		/// guarded by a null check on cnx or view, so with no session every connection-dependent
		/// item ends up hidden, disabled or unchecked rather than throwing.
		/// </summary>
		protected override void InternalSetControlStates()
		{
			var view = EmbeddedViewManager.CurrentEmbeddedView;
			var hasView = view != null;

			// Disconnect is allowed only when a current view exists and reports CanClose.
			MnuDisconnect.Enabled = EmbeddedViewManager.CurrentEmbeddedView != null ? EmbeddedViewManager.CurrentEmbeddedView.CanClose : false;

			var cnx = EmbeddedViewManager.CurrentConnection;

			// Fullscreen is offered for RDP and for Putty in Telnet submode. It is checked only
			// for the Putty Telnet case with Putty.FullScreen set; an RDP connection shows the
			// item but never checks it.
			MnuToggleFullscreen.Visible = cnx != null && (cnx.ConnectionType == ConnectionType.RDP || (cnx.ConnectionType == ConnectionType.Putty && cnx.SubMode == PuttySubMode.Telnet));
			MnuToggleFullscreen.Checked = cnx != null && cnx.ConnectionType == ConnectionType.Putty && cnx.SubMode == PuttySubMode.Telnet && cnx.Putty.FullScreen;

			MnuToggleFullWorkAreaScreen.Visible = cnx != null && cnx.ConnectionType == ConnectionType.RDP;

			// Pinned shows for connections whose IsSessionType(true) holds. It is checked only
			// when PinEmbeddedMode is exactly DefaultBoolean.True.
			MnuTogglePinned.Visible = cnx != null && cnx.IsSessionType(true);
			MnuTogglePinned.Checked = cnx != null && cnx.PinEmbeddedMode == DefaultBoolean.True;

			MnuToggleKeyboardRedirection.Visible = cnx != null && cnx.ConnectionType == ConnectionType.RDP;
			MnuToggleKeyboardRedirection.Checked = cnx != null && cnx.KeyboardHook == KeyboardHook.Remote;

			MnuToggleShowFooter.Visible = cnx != null;

			// Save-as needs a ready ConnectionManager and a connection to be visible. To be
			// enabled it also needs add permission, an online state, a connection that is not a
			// jump, the same data source and repository as the current ones, and no private
			// connection manager in use.
			MnuSaveConnectionAs.Visible = ConnectionManager.IsReady && cnx != null;
			MnuSaveConnectionAs.Enabled = ConnectionManager.IsReady && cnx != null && Kernel.SecurityService.EnableAdd(cnx, false) && !OfflineManager.IsOffline && !cnx.JumpCommand.IsJump && cnx.DataSourceID == ConnectionManager.DataSource.ID && cnx.RepositoryID == RepositoryManager.RepositoryID && !PrivateConnectionManager.IsCurrent;

			// The connection-type descriptor drives Reconnect and Log off. Find receives cnx even
			// when it is null, and a null descriptor disables both items.
			var cnxDescriptor = Kernel.ConnectionTypeService.Find(cnx);

			MnuReconnect.Enabled = cnxDescriptor != null && OpenedConnectionManager.IsOpenedEmbedded(cnx);
			MnuLocateInEntryList.Visible = cnx != null;
			// Locate is enabled only when a connection source exists and its focused connection is
			// not already this one, so locating the entry that is already selected is not offered.
			MnuLocateInEntryList.Enabled = Program.Globals.Jump.ConnectionSource != null && Program.Globals.Jump.ConnectionSource.CurrentFocusedConnection != cnx;
			sepLocate.Visible = cnx != null;

			// isConnected needs an RDP view that reports Connected. A descriptor supporting log
			// off on a non-RDP view therefore shows Log off but leaves it disabled.
			var isConnected = cnx != null && view != null && view.IsRDP && view.Connected;

			MnuLogOff.Visible = cnxDescriptor != null && cnxDescriptor.SupportLogoff;
			MnuLogOff.Enabled = cnxDescriptor != null && cnxDescriptor.SupportLogoff && isConnected;

			// Duplicate requires the connection to belong to the currently loaded data source.
			MnuDuplicate.Enabled = cnx != null && ConnectionManager.DataSource != null && cnx.DataSourceID == ConnectionManager.DataSource.ID;
			MnuRenameTab.Visible = EmbeddedViewManager.CurrentEmbeddedView != null && EmbeddedViewManager.CurrentEmbeddedView.CanClose;
			MnuRenameTab.Enabled = EmbeddedViewManager.CurrentEmbeddedView != null && EmbeddedViewManager.CurrentEmbeddedView.CanClose;

			// Properties uses edit permission rather than add permission, with the same jump, data
			// source and repository conditions as save-as.
			MnuProperties.Enabled = cnx != null && ConnectionManager.DataSource != null && Kernel.SecurityService.EnableEdit(cnx) && !cnx.JumpCommand.IsJump && cnx.DataSourceID == ConnectionManager.DataSource.ID && cnx.RepositoryID == RepositoryManager.RepositoryID;

			// Running the typing macro is enabled only when the connection has a non-empty
			// AfterConnectionTypingMacro.
			MnuRunTypingMacro.Enabled = cnx != null && !string.IsNullOrEmpty(cnx.Events.AfterConnectionTypingMacro);

			// Lets the active view refresh its own controls as part of the same pass.
			if (EmbeddedViewManager.CurrentEmbeddedView != null)
				EmbeddedViewManager.CurrentEmbeddedView.SetControlStates();

			MnuPasteToDistantMachine.Visible = cnx != null && (cnx.ConnectionType == ConnectionType.VNC || cnx.ConnectionType == ConnectionType.SSHShell);
			MnuPasteToDistantMachine.Enabled = cnx != null && !cnx.VNC.DisableClipboard;

			MnuPasteToDistantMachine.Visible = cnx != null && cnx.ConnectionType == ConnectionType.SSHShell;
			MnuPasteToDistantMachine.Enabled = cnx != null && !cnx.VNC.DisableClipboard;

			// Both split items follow hasView for both Enabled and Visible.
			MnuSplitVertically.Enabled = hasView;
			MnuSplitVertically.Visible = hasView;

			MnuSplitHorizontally.Enabled = hasView;
			MnuSplitHorizontally.Visible = hasView;

			// Add and Remove are mutually exclusive. For example, canBroadcast true with
			// isBroadcasting false shows and enables Add and hides Remove; canBroadcast false
			// hides both, and the Manage item too.
			var canBroadcast = TerminalBroadcastManager.CanBroadcast(view);
			var isBroadcasting = TerminalBroadcastManager.IsBroadcasting(view);

			MnuBroadcastInput.Enabled = canBroadcast;
			MnuAddToBroadcast.Enabled = canBroadcast && !isBroadcasting;
			MnuAddToBroadcast.Visible = canBroadcast && !isBroadcasting;

			MnuRemoveFromBroadcast.Enabled = canBroadcast && isBroadcasting;
			MnuRemoveFromBroadcast.Visible = canBroadcast && isBroadcasting;

			MnuManageBroadcast.Enabled = canBroadcast;
			MnuManageBroadcast.Visible = canBroadcast;
		}

		private static void mnuScreenshotToClipboard_Click(object sender, EventArgs e)
		{
		}

		private static void mnuScreenshotToFile_Click(object sender, EventArgs e)
		{
		}

		private static void mnuScreenshotToFileAndOpen_Click(object sender, EventArgs e)
		{
		}

		private static void mnuToggleDocked_Click(object sender, EventArgs e)
		{
		}

		private static void mnuToggleFullscreen_Click(object sender, EventArgs e)
		{
		}

		private static void mnuToggleFullWorkAreaScreen_Click(object sender, EventArgs e)
		{
		}

		private static void mnuToggleKeyboardRedirection_Click(object sender, EventArgs e)
		{
		}

		private static void mnuToggleSmartSizing_Click(object sender, EventArgs e)
		{
		}

		private static void mnuToggleUndocked_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Refreshes item states through the inherited SetControlStates when the context menu
		/// opens, so flags match the session under the cursor at that moment.
		/// </summary>
		private void cmEmbedded_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetControlStates();
		}

		private void InitBookmarkGoto(IToolStripMenuItem menu, int index) 
		{
		}

		/// <summary>
		/// Builds the bookmark submenu: nine "go to" entries, a separator, then nine "set" entries.
		/// Both groups use indexes 1 to 9.
		/// </summary>
		private void InitBookmarks()
		{
			MnuBookmark.SvgName = SvgNames.Bookmark;
			MnuBookmark.Name = "mnubookmark";
			MnuBookmark.Text = Properties.UIResources.mnuBookmark;

			InitBookmarkGoto(MnuGotoBookmark1, 1);
			InitBookmarkGoto(MnuGotoBookmark2, 2);
			InitBookmarkGoto(MnuGotoBookmark3, 3);
			InitBookmarkGoto(MnuGotoBookmark4, 4);
			InitBookmarkGoto(MnuGotoBookmark5, 5);
			InitBookmarkGoto(MnuGotoBookmark6, 6);
			InitBookmarkGoto(MnuGotoBookmark7, 7);
			InitBookmarkGoto(MnuGotoBookmark8, 8);
			InitBookmarkGoto(MnuGotoBookmark9, 9);

			InitBookmarkSet(MnuSetBookmark1, 1);
			InitBookmarkSet(MnuSetBookmark2, 2);
			InitBookmarkSet(MnuSetBookmark3, 3);
			InitBookmarkSet(MnuSetBookmark4, 4);
			InitBookmarkSet(MnuSetBookmark5, 5);
			InitBookmarkSet(MnuSetBookmark6, 6);
			InitBookmarkSet(MnuSetBookmark7, 7);
			InitBookmarkSet(MnuSetBookmark8, 8);
			InitBookmarkSet(MnuSetBookmark9, 9);

			// The separator here is a new instance, not one of the separator fields, so Menus and
			// the state refresh never touch it.
			MnuBookmark.DropDownItems.AddRange(
			new IToolStripMenuItem[] {
				MnuGotoBookmark1,
				MnuGotoBookmark2,
				MnuGotoBookmark3,
				MnuGotoBookmark4,
				MnuGotoBookmark5,
				MnuGotoBookmark6,
				MnuGotoBookmark7,
				MnuGotoBookmark8,
				MnuGotoBookmark9,
				new ToolStripSeparator(),
				MnuSetBookmark1,
				MnuSetBookmark2,
				MnuSetBookmark3,
				MnuSetBookmark4,
				MnuSetBookmark5,
				MnuSetBookmark6,
				MnuSetBookmark7,
				MnuSetBookmark8,
				MnuSetBookmark9
			});
		}

		private void InitBookmarkSet(IToolStripMenuItem menu, int index) 
		{
		}
        
		/// <summary>
		/// Each item gets an SVG icon name, a control name, localized text and a Command. The
		/// Command's Target is this manager and its Handler is the matching click method, which
		/// sends the item's action back to this class.
		/// </summary>
		private void InitMenus()
		{
			MnuReconnect.SvgName = SvgNames.Reconnect;
			MnuReconnect.Name = "mnuReconnect";
			MnuReconnect.Text = Properties.UIResources.mnuReconnect;

			MnuReconnect.Command = new Command
			{
				Target = this,
				Handler = mnuReconnectSession_Click
			};

			MnuLocateInEntryList.SvgName = SvgNames.Navigation;
			MnuLocateInEntryList.Name = "mnuLocateInEntryList";
			MnuLocateInEntryList.Text = Properties.UIResources.mnuLocateInEntryList;

			MnuLocateInEntryList.Command = new Command
			{
				Target = this,
				Handler = MnuLocateInEntryListClick
			};

			MnuLogOff.SvgName = SvgNames.LogOff;
			MnuLogOff.Name = "mnuLogOff";
			MnuLogOff.Text = Properties.UIResources.mnuLogOff;

			MnuLogOff.Command = new Command
			{
				Target = this,
				Handler = MnuLogOffOn_Click
			};

			MnuDisconnect.SvgName = SvgNames.Close;
			MnuDisconnect.Name = "mnuDisconnect";
			MnuDisconnect.Text = Properties.UIResources.mnuDisconnect;

			MnuDisconnect.Command = new Command
			{
				Target = this,
				Handler = mnuDisconnectSession_Click
			};

			MnuDisconnectAll.SvgName = SvgNames.CloseAll;
			MnuDisconnectAll.Name = "mnuDisconnectAll";
			MnuDisconnectAll.Text = Properties.UIResources.mnuDisconnectAll;

			MnuDisconnectAll.Command = new Command
			{
				Target = this,
				Handler = mnuDisconnectAll_Click
			};

			MnuDisconnectAllExceptCurrent.SvgName = SvgNames.CloseAllExcept;
			MnuDisconnectAllExceptCurrent.Name = "mnuDisconnectAllExceptCurrent";
			MnuDisconnectAllExceptCurrent.Text = Properties.UIResources.mnuDisconnectAllExceptCurrent;

			MnuDisconnectAllExceptCurrent.Command = new Command
			{
				Target = this,
				Handler = mnuDisconnectAllExceptCurrent_Click
			};

			MnuDuplicate.SvgName = SvgNames.Duplicate;
			MnuDuplicate.Name = "mnuDuplicate";
			MnuDuplicate.Text = Properties.UIResources.mnuDuplicate;

			MnuDuplicate.Command = new Command
			{
				Target = this,
				Handler = mnuDuplicate_Click
			};

			MnuRenameTab.SvgName = SvgNames.Rename;
			MnuRenameTab.Name = "mnuRenameTab";
			MnuRenameTab.Text = Properties.UIResources.mnuRenameTab;

			MnuRenameTab.Command = new Command
			{
				Target = this,
				Handler = mnuRenameTab_Click
			};

			MnuProperties.SvgName = SvgNames.Edit;
			MnuProperties.Name = "mnuProperties";
			MnuProperties.Text = Properties.UIResources.mnuProperties;

			MnuProperties.Command = new Command
			{
				Target = this,
				Handler = MnuProperties_Click
			};

			MnuSaveConnectionAs.SvgName = SvgNames.SaveAs;
			MnuSaveConnectionAs.Name = "mnuSaveConnectionAs";
			MnuSaveConnectionAs.Text = Properties.UIResources.mnuSaveConnectionAs;

			MnuSaveConnectionAs.Command = new Command
			{
				Target = this,
				Handler = mnuSaveConnectionAs_Click
			};

			MnuToggleFullscreen.SvgName = SvgNames.Fullscreen;
			MnuToggleFullscreen.Name = "mnuToggleFullscreen";
			MnuToggleFullscreen.Text = Properties.UIResources.mnuToggleFullscreen;

			MnuToggleFullscreen.Command = new Command
			{
				Target = this,
				Handler = mnuToggleFullscreen_Click
			};

			MnuToggleFullWorkAreaScreen.SvgName = SvgNames.WorkArea;
			MnuToggleFullWorkAreaScreen.Name = "mnuToggleFullWorkAreaScreen";
			MnuToggleFullWorkAreaScreen.Text = Properties.UIResources.mnuToggleFullWorkAreaScreen;

			MnuToggleFullWorkAreaScreen.Command = new Command
			{
				Target = this,
				Handler = mnuToggleFullWorkAreaScreen_Click
			};

			MnuTogglePinned.SvgName = SvgNames.Pin;
			MnuTogglePinned.Name = "mnuTogglePinned";
			MnuTogglePinned.Text = Properties.UIResources.mnuTogglePinned;

			MnuTogglePinned.Command = new Command
			{
				Target = this,
				Handler = MnuTogglePinned_Click
			};
			
			MnuToggleSmartSizing.SvgName = SvgNames.SmartSizing;
			MnuToggleSmartSizing.Name = "mnuToggleSmartSizing";
			MnuToggleSmartSizing.Text = Properties.UIResources.mnuToggleSmartSizing;

			MnuToggleSmartSizing.Command = new Command
			{
				Target = this,
				Handler = mnuToggleSmartSizing_Click
			};

			MnuToggleKeyboardRedirection.SvgName = SvgNames.Keyboard;
			MnuToggleKeyboardRedirection.Name = "mnuToggleKeyboardRedirection";
			MnuToggleKeyboardRedirection.Text = Properties.UIResources.mnuToggleKeyboardRedirect;

			MnuToggleKeyboardRedirection.Command = new Command
			{
				Target = this,
				Handler = mnuToggleKeyboardRedirection_Click
			};

			MnuSettings.Name = "mnuSettings";
			MnuSettings.Text = Properties.UIResources.mnuSettings;

			MnuToggleDocked.SvgName = SvgNames.Embedded;
			MnuToggleDocked.Name = "mnuToggleDocked";
			MnuToggleDocked.Text = Properties.UIResources.mnuEmbedded;

			MnuToggleDocked.Command = new Command
			{
				Target = this,
				Handler = mnuToggleDocked_Click
			};


			MnuToggleUndocked.SvgName = SvgNames.Undock;
			MnuToggleUndocked.Name = "mnuToggleUndocked";
			MnuToggleUndocked.Text = Properties.UIResources.mnuToggleUndock;

			MnuToggleUndocked.Command = new Command
			{
				Target = this,
				Handler = mnuToggleUndocked_Click
			};

			MnuToggleShowFooter.SvgName = SvgNames.FooterPane;
			MnuToggleShowFooter.Name = "mnuToggleShowFooter";
			MnuToggleShowFooter.Text = Properties.UIResources.mnuShowFooter;

			MnuToggleShowFooter.Command = new Command
			{
				Target = this,
				Handler = mnuShowFooter_Click
			};

			// Adding the screenshot children before setting their properties is harmless, because
			// the dropdown holds the same instances that are configured below.
			MnuScreenshot.DropDownItems.AddRange(new IToolStripMenuItem[] {
				MnuScreenshotToClipboard,
				MnuScreenshotToFile, 
				MnuScreenshotToFileAndOpen
			});
			MnuScreenshot.SvgName = SvgNames.Screenshot;
			MnuScreenshot.Name = "mnuScreenshot";
			MnuScreenshot.Text = Properties.UIResources.mnuScreenshot;

			MnuScreenshotToClipboard.Name = "mnuScreenshotToClipboard";
			MnuScreenshotToClipboard.SvgName = SvgNames.ScreenshotClipboard;
			MnuScreenshotToClipboard.Text = Properties.UIResources.mnuScreenshotToClipboard;
			MnuScreenshotToClipboard.Command = new Command
			{
				Target = this,
				Handler = mnuScreenshotToClipboard_Click
			};

			MnuScreenshotToFile.Name = "mnuScreenshotToFile";
			MnuScreenshotToFile.SvgName = SvgNames.ScreenshotSave;
			MnuScreenshotToFile.Text = Properties.UIResources.mnuScreenshotToFile;
			MnuScreenshotToFile.Command = new Command
			{
				Target = this,
				Handler = mnuScreenshotToFile_Click
			};

			MnuScreenshotToFileAndOpen.Name = "mnuScreenshotToFileAndOpen";
			MnuScreenshotToFileAndOpen.SvgName = SvgNames.ScreenshotOpen;
			MnuScreenshotToFileAndOpen.Text = Properties.UIResources.mnuScreenshotToFileAndOpen;
			MnuScreenshotToFileAndOpen.Command = new Command
			{
				Target = this,
				Handler = mnuScreenshotToFileAndOpen_Click
			};

			MnuRunTypingMacro.SvgName = SvgNames.ExecuteMacro;
			MnuRunTypingMacro.Name = "mnuRunTypingMacro";
			MnuRunTypingMacro.Text = Properties.UIResources.mnuRunTypingMacro;

			MnuRunTypingMacro.Command = new Command
			{
				Target = this,
				Handler = MnuRunTypingMacro_Click
			};

			// MnuSpecialCommand gets only a name and text here, with no Command.
			sepSpecialCommand.Name = "sepSpecialCommand";
			MnuSpecialCommand.Name = "mnuSpecialCommand";
			MnuSpecialCommand.Text = Properties.UIResources.mnuSpecialCommand;

			// Bookmarks are built after the main items and before the Settings and Broadcast
			// dropdowns are filled.
			InitBookmarks();

			// The Settings dropdown groups the four toggles whose visibility and check state
			// InternalSetControlStates maintains.
			MnuSettings.DropDownItems.AddRange(new[]
			{
				MnuToggleSmartSizing,
				MnuToggleKeyboardRedirection,
				MnuTogglePinned,
				MnuToggleShowFooter
			});

			// Broadcast children are added here and configured further down. Their visibility is
			// then driven by CanBroadcast and IsBroadcasting.
			MnuBroadcastInput.DropDownItems.AddRange(new[]
			{
				MnuAddToBroadcast,
				MnuRemoveFromBroadcast,
				MnuManageBroadcast
			});

			MnuPasteToDistantMachine.Name = "mnuDistantMachinePaste";
			MnuPasteToDistantMachine.Text = Properties.UIResources.mnuPaste;

			MnuPasteToDistantMachine.Command = new Command
			{
				Handler = MnuPasteToDistantMachineClick,
				Target = this
			};

			MnuCopyFromDistantMachine.Name = "mnuDistantMachineCopy";
			MnuCopyFromDistantMachine.Text = Properties.UIResources.mnuCopy;

			MnuCopyFromDistantMachine.Command = new Command
			{
				Handler = MnuCopyFromDistantMachineClick,
				Target = this
			};

			sepSplit.Name = "sepSplit";

			MnuSplitVertically.Name = "mnuSplitVertically";
			MnuSplitVertically.Text = Properties.UIResources.mnuSplitVertically;
			// Vertical and horizontal split map to SplitTabView(true) and SplitTabView(false) in
			// their click handlers.
			MnuSplitVertically.Command = new Command
			{
				Handler = MnuSplitVerticallyClick,
				Target = this
			};

			MnuSplitHorizontally.Name = "mnuSplitHorizontally";
			MnuSplitHorizontally.Text = Properties.UIResources.mnuSplitHorizontally;
			MnuSplitHorizontally.Command = new Command
			{
				Handler = MnuSplitHorizontallyClick,
				Target = this
			};

			MnuBroadcastInput.Name = "mnuBroadcastInput";
			MnuBroadcastInput.Text = Properties.UIResources.mnuBroadcastInput;

			MnuAddToBroadcast.Name = "mnuAddToBroadcast";
			MnuAddToBroadcast.Text = Properties.UIResources.mnuAddToBroadcast;
			MnuAddToBroadcast.Command = new Command
			{
				Target = this,
				Handler = mnuAddToBroadcast_Click
			};


			MnuRemoveFromBroadcast.Name = "mnuRemoveFromBroadcast";
			MnuRemoveFromBroadcast.Text = Properties.UIResources.mnuRemoveFromBroadcast;
			MnuRemoveFromBroadcast.Command = new Command
			{
				Target = this,
				Handler = mnuRemoveFromBroadcast_Click
			};

			MnuManageBroadcast.Name = "mnuManageBroadcast";
			MnuManageBroadcast.Text = Properties.UIResources.mnuManageBroadcast;
			MnuManageBroadcast.Command = new Command
			{
				Target = this,
				Handler = mnuManageBroadcast_Click
			};
		}

		private void mnuAgentStatus_Click(object sender, EventArgs eventArgs)
		{
		}

		/// <summary>
		/// The exported selector makes this NSObject overload callable from AppKit. It forwards to
		/// the EventArgs overload, like each exported handler below.
		/// </summary>
		[ExportAttribute("mnuAddToBroadcast_Click:")]
		private void mnuAddToBroadcast_Click(NSObject sender)
		{
            mnuAddToBroadcast_Click(sender, EventArgs.Empty);
		}

		private void mnuAddToBroadcast_Click(object sender, EventArgs e)
		{
			// The pattern match fails for a null ActiveMdiChild as well as for a non-embedded
			// child, so both cases return silently.
			if (!(EmbeddedViewManager.ActiveMdiChild is IEmbeddedContainerView view))
				return;

			TerminalBroadcastManager.StartBroadcasting(view);
		}

		[ExportAttribute("MnuCopyFromDistantMachineClick:")]
        private void MnuCopyFromDistantMachineClick(NSObject sender)
		{
            MnuCopyFromDistantMachineClick(sender, EventArgs.Empty);
		}

		private void MnuCopyFromDistantMachineClick(object sender, EventArgs e)
		{
			// Copy and paste act on the current connection and do nothing when there is none.
			if (EmbeddedViewManager.CurrentConnection == null)
				return;

			ActionManager.CopyFromARDDistantMachine(EmbeddedViewManager.CurrentConnection);
		}

		[ExportAttribute("mnuDisconnectAll_Click:")]
		private void mnuDisconnectAll_Click(NSObject sender)
		{
			mnuDisconnectAll_Click(null, EventArgs.Empty);
		}

		private void mnuDisconnectAll_Click(object sender, EventArgs e)
		{
			// Closes the embedded views through the parameterless overload.
			EmbeddedViewManager.CloseAllEmbeddedView();
		}

		[ExportAttribute("mnuDisconnectAllExceptCurrent_Click:")]
		private void mnuDisconnectAllExceptCurrent_Click(NSObject sender)
		{
			mnuDisconnectAllExceptCurrent_Click(null, EventArgs.Empty);
		}
			
		private void mnuDisconnectAllExceptCurrent_Click(object sender, EventArgs e)
		{
			// Requires the active child to be a connection container with an embedded view. The
			// form is then passed to the CloseAllEmbeddedView overload.
			if (!(EmbeddedViewManager.ActiveMdiChild is IFormConnectionContainer form))
				return;

			if (form.EmbeddedView == null)
				return;

			EmbeddedViewManager.CloseAllEmbeddedView(form);
		}

		[ExportAttribute("mnuDisconnectSession_Click:")]
		private void mnuDisconnectSession_Click(NSObject sender)
		{
			mnuDisconnectSession_Click(null, EventArgs.Empty);
		}
		private void mnuDisconnectSession_Click(object sender, EventArgs e)
		{
			// Returns when there is no active child, or when the active child is not an
			// IEmbeddedContainerView; only an embedded container is passed to Close.
			if (EmbeddedViewManager.ActiveMdiChild == null)
				return;

			if (!(EmbeddedViewManager.ActiveMdiChild is IEmbeddedContainerView view))
				return;

			EmbeddedViewManager.Close(view);
		}

		[ExportAttribute("mnuDuplicate_Click:")]
		private void mnuDuplicate_Click(NSObject sender)
		{
			mnuDuplicate_Click(null, EventArgs.Empty);
		}

		private void mnuDuplicate_Click(object sender, EventArgs e)
		{
			// Duplication is delegated to EmbeddedViewManager, which works from its own notion of
			// the current session.
			EmbeddedViewManager.Duplicate();
		}

        private void MnuGotoBookmarkOnClick(object sender, EventArgs eventArgs)
        {
        }

		[ExportAttribute("MnuLocateInEntryListClick:")]
        private void MnuLocateInEntryListClick(NSObject sender)
		{
            MnuLocateInEntryListClick(null, EventArgs.Empty);
		}

		private void MnuLocateInEntryListClick(object sender, EventArgs e)
		{
			// Selects the current connection in the entry list. The false argument is passed
			// through unchanged to SelectConnection.
			if (EmbeddedViewManager.CurrentConnection != null)
				Program.Globals.Jump.ConnectionSource.SelectConnection(EmbeddedViewManager.CurrentConnection, false);
		}

		[ExportAttribute("MnuLogOffOn_Click:")]
        private void MnuLogOffOn_Click(NSObject sender)
		{
            MnuLogOffOn_Click(null, EventArgs.Empty);
		}
		private void MnuLogOffOn_Click(object sender, EventArgs e)
		{
			// Passes the current connection to LogOffManager. The item's Enabled state requires a
			// descriptor supporting log off and a connected RDP view.
			LogOffManager.LogOffConnection(EmbeddedViewManager.CurrentConnection);
		}

		[ExportAttribute("mnuManageBroadcast_Click:")]
		private void mnuManageBroadcast_Click(NSObject sender)
		{
			mnuManageBroadcast_Click(sender, EventArgs.Empty);
		}

		private void mnuManageBroadcast_Click(object sender, EventArgs e)
		{
			// Opens the broadcast management window, which does not depend on the active view.
			TerminalBroadcastManager.ShowManageBroadcastWindow();
		}

		[ExportAttribute("MnuPasteToDistantMachineClick:")]
		private void MnuPasteToDistantMachineClick(NSObject sender)
		{
			MnuPasteToDistantMachineClick(sender, EventArgs.Empty);
		}
		private void MnuPasteToDistantMachineClick(object sender, EventArgs e)
		{
			if (EmbeddedViewManager.CurrentConnection == null)
				return;

			ActionManager.PasteToVNCDistantMachine(EmbeddedViewManager.CurrentConnection);
		}

		private void MnuProperties_Click(object sender, EventArgs e)
		{
		}

		[ExportAttribute("mnuReconnectSession_Click:")]
		private void mnuReconnectSession_Click(NSObject sender)
		{
			mnuReconnectSession_Click(null, EventArgs.Empty);
		}
		private void mnuReconnectSession_Click(object sender, EventArgs e)
		{
			if (EmbeddedViewManager.CurrentConnection == null)
				return;

			// Reconnect goes through ActionManager for the current connection and is skipped when
			// there is none.
			ActionManager.Reconnect(EmbeddedViewManager.CurrentConnection);
		}

		[ExportAttribute("mnuRemoveFromBroadcast_Click:")]
		private void mnuRemoveFromBroadcast_Click(NSObject sender)
		{
			mnuRemoveFromBroadcast_Click(sender, EventArgs.Empty);
		}
		private void mnuRemoveFromBroadcast_Click(object sender, EventArgs e)
		{
			// Mirrors the add-to-broadcast handler: only an active embedded container can be
			// removed from broadcasting.
			if (!(EmbeddedViewManager.ActiveMdiChild is IEmbeddedContainerView view))
				return;

			TerminalBroadcastManager.StopBroadcasting(view);
		}

		[ExportAttribute("mnuRenameTab_Click:")]
		private void mnuRenameTab_Click(NSObject sender)
		{
			mnuRenameTab_Click(null, EventArgs.Empty);
		}
		/// <summary>
		/// Opens a rename popover anchored to the active tab's button. The popover is built first,
		/// and its delegate applies the new title when it closes.
		/// </summary>
		private void mnuRenameTab_Click(object sender, EventArgs e)
		{
			if (!(EmbeddedViewManager.ActiveMdiChild is IEmbeddedContainerView frmEmbeddedContainer))
				return;

			var popover = new NSPopover();
			// The text field starts with the custom title when one is set, otherwise with the
			// standard title. For example, an empty CustomTitle with StandardTitle "Server A"
			// prefills "Server A".
			var renameTabViewController = new RenameTabViewController(popover, string.IsNullOrEmpty(frmEmbeddedContainer.CustomTitle) ? frmEmbeddedContainer.StandardTitle : frmEmbeddedContainer.CustomTitle);

			popover.ContentViewController = renameTabViewController;
			popover.Delegate = new PopoverDelegate(frmEmbeddedContainer, renameTabViewController);

			// The popover size is taken from the controller view's frame, so the view must be
			// loaded by this point.
			popover.ContentSize = popover.ContentViewController.View.Frame.Size;
			popover.Animates = true;
			popover.Appearance = NSPopoverAppearance.Minimal;
			// Transient behaviour lets AppKit close the popover when the user clicks elsewhere,
			// which still triggers the delegate's DidClose.
			popover.Behavior = NSPopoverBehavior.Transient;

			var btn = EmbeddedViewManager.ActiveMdiChildButton;

			// Shown against the button's bounds on its maximum-Y edge. Without a button the
			// popover is never shown, and the title stays unchanged.
			if (btn != null)
				popover.Show(new CoreGraphics.CGRect(), btn, NSRectEdge.MaxYEdge);
		}

		[ExportAttribute("MnuRunTypingMacro_Click:")]
		private void MnuRunTypingMacro_Click(NSObject sender)
		{
			MnuRunTypingMacro_Click(sender, EventArgs.Empty);
		}
		private void MnuRunTypingMacro_Click(object sender, EventArgs eventArgs)
		{
            // Runs the macro in Configuration mode. The item's Enabled state requires a connection
            // with a non-empty AfterConnectionTypingMacro.
            ActionManager.ExecuteTypingMacro(EmbeddedViewManager.CurrentConnection, ExecuteMacroScriptMode.Configuration);
		}

		[ExportAttribute("mnuSaveConnectionAs_Click:")]
		private void mnuSaveConnectionAs_Click(NSObject sender)
		{
			mnuSaveConnectionAs_Click(null, EventArgs.Empty);
		}		
		private void mnuSaveConnectionAs_Click(object sender, EventArgs e)
		{
			if (EmbeddedViewManager.CurrentConnection == null)
				return;

			// The click checks edit permission, although the item's Enabled state uses add
			// permission. A failed check shows the permission message and adds nothing.
			var canEdit = Kernel.SecurityService.CanEdit(EmbeddedViewManager.CurrentConnection);

			if (!canEdit.Result)
			{
				PluginManager.ShowPermissionNotAllowFormMessage(canEdit);
				return;
			}

			// Adds a clone of the current connection rather than the connection itself, passing
			// ActionManager's flags through as given.
			ActionManager.AddConnection(EmbeddedViewManager.CurrentConnection.Clone(false, true), true, true);
		}

		private void MnuSetBookmarkOnClick(object sender, EventArgs eventArgs)
		{
		}

		private void mnuShowFooter_Click(object sender, EventArgs e)
		{
		}

		private void mnuSpecialCommand_DropDownOpening(object sender, EventArgs e)
		{
		}

		[ExportAttribute("MnuSplitHorizontallyClick:")]
        private void MnuSplitHorizontallyClick(NSObject sender)
		{
			MnuSplitHorizontallyClick(sender, EventArgs.Empty);
		}

		private void MnuSplitHorizontallyClick(object sender, EventArgs e)
		{
			// The null-conditional skips splitting when there is no active MDI host; false
			// requests a horizontal split.
			EmbeddedViewManager.ActiveMdiHost?.SplitTabView(false);
		}

		[ExportAttribute("MnuSplitVerticallyClick:")]
		private void MnuSplitVerticallyClick(NSObject sender)
		{
			MnuSplitVerticallyClick(sender, EventArgs.Empty);
		}
		
		private void MnuSplitVerticallyClick(object sender, EventArgs e)
		{
			EmbeddedViewManager.ActiveMdiHost?.SplitTabView(true);
		}

		[ExportAttribute("MnuTogglePinned_Click:")]
		private void MnuTogglePinned_Click(NSObject sender)
		{
			MnuTogglePinned_Click(sender, EventArgs.Empty);
		}
		/// <summary>
		/// Flips the pin state: True becomes False, and any other value, such as False or a default
		/// value, becomes True. For example, a default value ends up as True.
		/// </summary>
		private void MnuTogglePinned_Click(object sender, EventArgs e)
		{
			if (EmbeddedViewManager.CurrentConnection == null)
				return;

			if (EmbeddedViewManager.CurrentConnection.PinEmbeddedMode == DefaultBoolean.True)
			{
				EmbeddedViewManager.CurrentConnection.PinEmbeddedMode = DefaultBoolean.False;
			}
			else
			{
				EmbeddedViewManager.CurrentConnection.PinEmbeddedMode = DefaultBoolean.True;
			}

			// Refreshes states right away so the pinned check mark matches the new value.
			SetControlStates();
		}

		/// <summary>
		/// Carries the target container and the rename controller from mnuRenameTab_Click to the
		/// popover's close event.
		/// </summary>
		private class PopoverDelegate : NSPopoverDelegate
        {
			private readonly IEmbeddedContainerView frmEmbeddedContainer;
			private readonly RenameTabViewController renameTabViewController;

			public PopoverDelegate(IEmbeddedContainerView frmEmbeddedContainer, RenameTabViewController renameTabViewController)
			{
				this.frmEmbeddedContainer = frmEmbeddedContainer;
				this.renameTabViewController = renameTabViewController;
			}

			/// <summary>
			/// Runs when the popover closes by any route. The controller's Name is written to
			/// CustomTitle unless the controller reports Canceled, so a cancelled dialog keeps the
			/// previous title.
			/// </summary>
			public override void DidClose(Foundation.NSNotification notification)
			{
				if (!renameTabViewController.Canceled)
				{
					frmEmbeddedContainer.CustomTitle = renameTabViewController.Name;
				}
            }
        }
	}
}
