/*
 * Sets up the session menu items of SessionMenuManager by giving each one an icon name, a Name
 * identifier, localized text and a Command whose Target is this manager and whose Handler is a
 * click method kept elsewhere in the partial class. InitOpenMenus covers opening, closing,
 * log-off, view and document items, and builds the custom-open submenu. InitStatusMenus fills the
 * status dropdown with one item per connection status descriptor. InitToolMenus builds the tools
 * group only when the application is Remote Desktop Manager, and InitTreeViewMenus sets the expand
 * and collapse items. Every step dereferences the menu item members, so they must already hold
 * objects when these methods run.
 */
using AppKit;
using Client;
using Core;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class SessionMenuManager : BaseMenuManager
	{
		/// <summary>
		/// Configures the connection, view, close, log-off and document items, then builds the
		/// MnuOpen submenu. Several items share a handler, so changing one of those click methods
		/// changes more than one menu entry.
		/// </summary>
		private void InitOpenMenus()
		{
			#region MnuOpenConnection
			MnuOpenConnection.SvgName = SvgNames.Connect;
			MnuOpenConnection.Name = "MnuOpenConnection";
			// MnuOpenConnection is the only item in this file given a key equivalent.
			MnuOpenConnection.KeyEquivalent = "O";
			// A mask of 0 has no modifier bits set, so no modifier key is part of this shortcut.
			MnuOpenConnection.KeyEquivalentModifierMask = 0;
			MnuOpenConnection.Text = UIResources.mnuOpenConnection;
			MnuOpenConnection.TextRibbon = UIResources.mnuOpenConnection;
			// Each Command pairs this manager as Target with a click method as Handler; the same
			// pattern is used for every actionable item below.
			MnuOpenConnection.Command = new Command
			{
				Target = this,
				Handler = MnuOpenConnection_Click
			};
			#endregion

			#region MnuSwitchConnectionRepository
			MnuSwitchConnectionRepository.SvgName = SvgNames.Navigation;
			MnuSwitchConnectionRepository.Name = "MnuSwitchConnectionRepository";
			MnuSwitchConnectionRepository.Text = UIResources.mnuSwitchConnectionRepository;
			MnuSwitchConnectionRepository.TextRibbon = UIResources.mnuSwitchConnectionRepository;
			MnuSwitchConnectionRepository.Command = new Command
			{
				Target = this,
				Handler = MnuSwitchConnectionRepository_Click
			};
			#endregion

			#region MnuSelectAndOpen
			MnuSelectAndOpen.SvgName = SvgNames.Connect;
			MnuSelectAndOpen.Name = "MnuSelectAndOpen";
			MnuSelectAndOpen.Text = UIResources.mnuSelectAndOpen;
			MnuSelectAndOpen.TextRibbon = UIResources.mnuSelectAndOpen;
			MnuSelectAndOpen.Command = new Command
			{
				Target = this,
				Handler = MnuSelectAndOpen_Click
			};
			#endregion

			#region MnuCheckIn
			MnuCheckIn.SvgName = SvgNames.CheckIn;
			MnuCheckIn.Name = "MnuCheckIn";
			MnuCheckIn.Text = UIResources.mnuCheckIn;
			MnuCheckIn.TextRibbon = UIResources.mnuCheckIn;
			MnuCheckIn.Command = new Command
			{
				Target = this,
				Handler = MnuCheckIn_Click
			};
			#endregion

			#region MnuCheckOut
			MnuCheckOut.SvgName = SvgNames.CheckOut;
			MnuCheckOut.Name = "MnuCheckOut";
			MnuCheckOut.Text = UIResources.mnuCheckOut;
			MnuCheckOut.TextRibbon = UIResources.mnuCheckOut;
			MnuCheckOut.Command = new Command
			{
				Target = this,
				Handler = MnuCheckOut_Click
			};
			#endregion

			#region MnuDefaultOpenConnection
			// MnuDefaultOpenConnection runs the same MnuOpenConnection_Click handler as
			// MnuOpenConnection, but it also gets a template image and has no ribbon text.
			MnuDefaultOpenConnection.SvgName = SvgNames.Connect;
			MnuDefaultOpenConnection.TemplateImage = Resources.PlayTemplate;
			MnuDefaultOpenConnection.Name = "MnuDefaultOpenConnection";
			MnuDefaultOpenConnection.Text = UIResources.mnuDefaultOpenConnection;
			MnuDefaultOpenConnection.Command = new Command
			{
				Target = this,
				Handler = MnuOpenConnection_Click
			};
			#endregion

			#region MnuExportDocument
			MnuExportDocument.SvgName = SvgNames.SaveAs;
			MnuExportDocument.Name = "MnuExportDocument";
			MnuExportDocument.Text = UIResources.mnuExportDocument;
			// The initializer sets Handler before Target here, which has the same result as the
			// reverse order used elsewhere.
			MnuExportDocument.Command = new Command
			{
				Handler = MnuExportDocument_Click,
				Target = this
			};
			#endregion

			#region MnuDataEntryView
			MnuDataEntryView.SvgName = SvgNames.View;
			MnuDataEntryView.TemplateImage = Resources.ViewTemplate;
			MnuDataEntryView.Name = "MnuDataEntryView";
			MnuDataEntryView.Text = UIResources.mnuDataEntryView;
			MnuDataEntryView.Command = new Command
			{
				Target = this,
				Handler = MnuDataEntryViewClick
			};
			#endregion

			#region MnuDataEntryExternalView
			MnuDataEntryExternalView.SvgName = SvgNames.External;
			MnuDataEntryExternalView.Name = "MnuDataEntryExternalView";
			MnuDataEntryExternalView.Text = UIResources.mnuDataEntryExternalView;
			MnuDataEntryExternalView.Command = new Command
			{
				Target = this,
				Handler = MnuDataEntryExternalViewClick
			};
			#endregion

			#region MnuDataEntryEmbeddedView
			MnuDataEntryEmbeddedView.SvgName = SvgNames.Embedded;
			MnuDataEntryEmbeddedView.Name = "MnuDataEntryEmbeddedView";
			MnuDataEntryEmbeddedView.Text = UIResources.mnuDataEntryEmbeddedView;
			MnuDataEntryEmbeddedView.Command = new Command
			{
				Target = this,
				Handler = MnuDataEntryEmbeddedViewClick
			};
			#endregion

			#region MnuDataEntryPasswordView
			// This item and MnuPasswordView both use MnuPasswordViewClick and the same text
			// resource, so both labels and behaviour change together.
			MnuDataEntryPasswordView.SvgName = SvgNames.ViewPassword;
			MnuDataEntryPasswordView.TemplateImage = Resources.PasswordTemplate;
			MnuDataEntryPasswordView.Name = "MnuDataEntryPasswordView";
			MnuDataEntryPasswordView.Text = UIResources.mnuDataEntryPasswordView;
			MnuDataEntryPasswordView.Command = new Command
			{
				Target = this,
				Handler = MnuPasswordViewClick
			};
			#endregion

			#region MnuNotePasswordView
			MnuPasswordView.SvgName = SvgNames.ViewPassword;
			// The Name string is "MnuNotePasswordView", not the member name MnuPasswordView, so
			// any lookup by Name must use this string.
			MnuPasswordView.Name = "MnuNotePasswordView";
			MnuPasswordView.Text = UIResources.mnuDataEntryPasswordView;
			MnuPasswordView.Command = new Command
			{
				Target = this,
				Handler = MnuPasswordViewClick
			};
			#endregion

			#region MnuFocus
			MnuFocus.SvgName = SvgNames.Focus;
			MnuFocus.Name = "MnuFocus";
			MnuFocus.Text = UIResources.mnuFocus;
			MnuFocus.Command = new Command
			{
				Target = this,
				Handler = MnuFocus_Click
			};
			#endregion

			#region MnuActions
			// MnuActions gets only a name and text here: no icon and no Command.
			MnuActions.Name = "MnuActions";
			MnuActions.Text = UIResources.mnuActions;
			#endregion

			#region MnuClose
			MnuClose.SvgName = SvgNames.Disconnect;
			MnuClose.Name = "MnuClose";
			MnuClose.Text = UIResources.mnuClose;
			MnuClose.Command = new Command
			{
				Target = this,
				Handler = MnuClose_Click
			};
			#endregion

			#region MnuCloseAll
			MnuCloseAll.SvgName = SvgNames.Disconnect;
			MnuCloseAll.Name = "MnuCloseAll";
			// MnuCloseAll takes its label from the mnuDisconnectAll resource, not a close-all
			// resource.
			MnuCloseAll.Text = UIResources.mnuDisconnectAll;
			MnuCloseAll.Command = new Command
			{
				Target = this,
				Handler = MnuCloseAll_Click
			};
			#endregion

			#region MnuReconnect
			MnuReconnect.SvgName = SvgNames.Reconnect;
			MnuReconnect.Name = "MnuReconnect";
			MnuReconnect.Text = UIResources.mnuReconnect;
			MnuReconnect.Command = new Command
			{
				Target = this,
				Handler = MnuReconnect_Click
			};
			#endregion

			#region MnuOpen
			// The submenu is filled before its child items get their own properties, which happens
			// further down in this method. SepOpenSub splits the entries into groups: external and
			// embedded; full screen and console variants; credential entry, no-credential variants
			// and shared folders; alternate host and template; VPN. MnuVPN is added here but is
			// not configured in this file.
			MnuOpen.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				MnuOpenExternalConnection,
				MnuOpenEmbeddedConnection,
				SepOpenSub,
				MnuOpenFullScreenConnection,
				MnuOpenConsoleConnection,
				MnuOpenNoConsoleConnection,
				SepOpenSub,
				MnuOpenFromCredentialEntry,
				MnuOpenNoCredentialLogon,
				MnuOpenConsoleNoCredentialLogon,
				MnuOpenShareFolders,
				SepOpenSub,
				MnuOpenPromptAlternateHost,
				MnuOpenFromTemplate,
				SepOpenSub,
				MnuVPN
			});
			MnuOpen.Name = "MnuOpen";
			MnuOpen.Text = UIResources.mnuCustomOpen;
			// The parent item gets emptySelector as its handler, while each child entry has its
			// own click method.
			MnuOpen.Command = new Command
			{
				Handler = emptySelector,
				Target = this
			};
			#endregion

			#region MnuLogOff
			MnuLogOff.SvgName = SvgNames.LogOff;
			MnuLogOff.Name = "MnuLogOff";
			MnuLogOff.Text = UIResources.mnuLogOff;
			// The handler for MnuLogOff is MnuLogOffOn_Click, and MnuLogOffAll below uses
			// MnuLogOffAllOn_Click. Search for those names, not for the item names.
			MnuLogOff.Command = new Command
			{
				Target = this,
				Handler = MnuLogOffOn_Click
			};
			#endregion

			#region MnuLogOffAll
			MnuLogOffAll.SvgName = SvgNames.LogOff;
			MnuLogOffAll.Name = "MnuLogOffAll";
			MnuLogOffAll.Text = UIResources.mnuLogOffAll;
			MnuLogOffAll.Command = new Command
			{
				Handler = MnuLogOffAllOn_Click,
				Target = this
			};
			#endregion

			#region MnuUpdateDocument
			MnuUpdateDocument.SvgName = SvgNames.UpdateDocument;
			MnuUpdateDocument.Name = "MnuUpdateDocument";
			MnuUpdateDocument.Text = UIResources.mnuUpdateDocument;
			MnuUpdateDocument.Command = new Command
			{
				Handler = MnuUpdateDocument_Click,
				Target = this
			};
			#endregion

			#region MnuOpenConsoleConnection
			MnuOpenConsoleConnection.SvgName = SvgNames.Console;
			MnuOpenConsoleConnection.Name = "MnuOpenConsoleConnection";
			MnuOpenConsoleConnection.Text = UIResources.mnuOpenConsoleConnection;
			MnuOpenConsoleConnection.Command = new Command
			{
				Target = this,
				Handler = MnuOpenConsoleConnection_Click
			};
			#endregion

			#region MnuOpenNoConsoleConnection
			// Both console items use SvgNames.Console, so only the text and handler tell them
			// apart.
			MnuOpenNoConsoleConnection.SvgName = SvgNames.Console;
			MnuOpenNoConsoleConnection.Name = "MnuOpenNoConsoleConnection";
			MnuOpenNoConsoleConnection.Text = UIResources.mnuOpenNoConsoleConnection;
			MnuOpenNoConsoleConnection.Command = new Command
			{
				Target = this,
				Handler = MnuOpenNoConsoleConnection_Click
			};
			#endregion

			#region MnuOpenFullScreenConnection
			MnuOpenFullScreenConnection.SvgName = SvgNames.Fullscreen;
			MnuOpenFullScreenConnection.Name = "MnuOpenFullScreenConnection";
			MnuOpenFullScreenConnection.Text = UIResources.mnuOpenFullScreenConnection;
			MnuOpenFullScreenConnection.Command = new Command
			{
				Target = this,
				Handler = MnuOpenFullScreenConnection_Click
			};
			#endregion

			#region MnuOpenNoCredentialLogon
			MnuOpenNoCredentialLogon.SvgName = SvgNames.NoCredential;
			MnuOpenNoCredentialLogon.Name = "MnuOpenNoCredentialLogon";
			MnuOpenNoCredentialLogon.Text = UIResources.mnuOpenNoCredentialLogon;
			MnuOpenNoCredentialLogon.Command = new Command
			{
				Target = this,
				Handler = MnuOpenNoCredentialLogon_Click
			};
			#endregion

			#region MnuOpenConsoleNoCredentialLogon
			MnuOpenConsoleNoCredentialLogon.SvgName = SvgNames.ConsoleNoCredential;
			MnuOpenConsoleNoCredentialLogon.Name = "MnuOpenConsoleNoCredentialLogon";
			MnuOpenConsoleNoCredentialLogon.Text = UIResources.mnuOpenConsoleNoCredentialLogon;
			MnuOpenConsoleNoCredentialLogon.Command = new Command
			{
				Target = this,
				Handler = MnuOpenConsoleNoCredentialLogon_Click
			};
			#endregion

			#region MnuOpenPromptAlternateHost
			MnuOpenPromptAlternateHost.SvgName = SvgNames.OpenHost;
			MnuOpenPromptAlternateHost.Name = "MnuOpenPromptAlternateHost";
			MnuOpenPromptAlternateHost.Text = UIResources.mnuOpenPromptAlternateHost;
			MnuOpenPromptAlternateHost.Command = new Command
			{
				Target = this,
				Handler = MnuOpenPromptAlternateHost_Click
			};
			#endregion

			#region MnuOpenFromTemplate
			MnuOpenFromTemplate.SvgName = SvgNames.Template;
			MnuOpenFromTemplate.Name = "MnuOpenFromTemplate";
			MnuOpenFromTemplate.Text = UIResources.mnuOpenFromTemplate;
			// The handler is MnuOpenAsTemplate_Click, although the item is MnuOpenFromTemplate.
			MnuOpenFromTemplate.Command = new Command
			{
				Target = this,
				Handler = MnuOpenAsTemplate_Click
			};
			#endregion

			#region MnuOpenFromCredentialEntry
			MnuOpenFromCredentialEntry.SvgName = SvgNames.Credentials;
			MnuOpenFromCredentialEntry.Name = "MnuOpenFromCredentialEntry";
			MnuOpenFromCredentialEntry.Text = UIResources.mnuOpenFromCredentialEntry;
			MnuOpenFromCredentialEntry.Command = new Command
			{
				Target = this,
				Handler = MnuOpenFromCredentialEntry_Click
			};
			#endregion

			#region MnuOpenEmbeddedConnection
			MnuOpenEmbeddedConnection.SvgName = SvgNames.Embedded;
			MnuOpenEmbeddedConnection.Name = "MnuOpenEmbeddedConnection";
			MnuOpenEmbeddedConnection.Text = UIResources.mnuOpenEmbeddedConnection;
			MnuOpenEmbeddedConnection.Command = new Command
			{
				Target = this,
				Handler = MnuOpenEmbeddedConnection_Click
			};
			#endregion

			#region MnuOpenExternalConnection
			MnuOpenExternalConnection.SvgName = SvgNames.External;
			MnuOpenExternalConnection.Name = "MnuOpenExternalConnection";
			MnuOpenExternalConnection.Text = UIResources.mnuOpenExternalConnection;
			MnuOpenExternalConnection.Command = new Command
			{
				Target = this,
				Handler = MnuOpenExternalConnection_Click
			};
			#endregion

			#region MnuOpenShareFolders
			MnuOpenShareFolders.SvgName = SvgNames.Share;
			MnuOpenShareFolders.Name = "MnuOpenShareFolders";
			MnuOpenShareFolders.Text = UIResources.mnuOpenShareFolders;
			MnuOpenShareFolders.Command = new Command
			{
				Target = this,
				Handler = MnuOpenShareFolders_Click
			};
			#endregion
		}

		/// <summary>
		/// Builds the status dropdown from a fixed edit entry and separator, followed by one entry
		/// per descriptor in ConnectionStatusManager.ConnectionStatusDecriptors. If there are three
		/// descriptors, the dropdown ends with five items: edit, separator, then the three statuses
		/// in enumeration order. With no descriptors it holds only the edit item and the separator.
		/// </summary>
		private void InitStatusMenus()
		{
			MnuStatus.SvgName = SvgNames.Status;
			MnuStatus.Text = UIResources.mnuStatus;
			// The Name values in this method start with a lowercase "mnu", unlike the items set up
			// in the other methods.
			MnuStatus.Name = "mnuStatus";

			MnuStatusEdit.SvgName = SvgNames.StatusEdit;
			MnuStatusEdit.Text = UIResources.mnuEdit;
			MnuStatusEdit.Name = "mnuStatusEdit";
			// MnuStatus itself gets no Command; only its edit child and the generated status
			// entries are actionable.
			MnuStatusEdit.Command = new Command
			{
				Target = this,
				Handler = mnuStatusEdit_Click
			};

			// Items are collected first and added with a single AddRange call at the end, so the
			// edit entry and separator always come before the status entries.
			var items = new System.Collections.Generic.List<IToolStripMenuItem>();
			items.Add(MnuStatusEdit);
			items.Add(SepStatus);
			foreach (var status in ConnectionStatusManager.ConnectionStatusDecriptors)
			{
				// Generated items take their text from the descriptor's Name and have no Name
				// identifier set.
				var item = new ToolStripMenuItem(status.Name);
				item.Image = status.SmallImage;
				// Every generated status item shares mnuStatus_Click, so that handler cannot tell
				// the entries apart by method.
				item.Command = new Command
				{
					Target = this,
					Handler = mnuStatus_Click
				};
				// The descriptor is stored in Tag, so whatever handles the click can read the
				// chosen status from the item itself.
				item.Tag = status;
				items.Add(item);
			}

			MnuStatus.DropDownItems.AddRange(items.ToArray());
		}

		/// <summary>
		/// Configures network and server tool items and the MnuToolsGroup dropdown. The whole
		/// method is skipped unless the application is Remote Desktop Manager.
		/// </summary>
		private void InitToolMenus()
		{
			// When this check fails, the method returns before any item is touched. That includes
			// MnuQuickConnect, MnuTerminalSessions and the server page items, which are configured
			// here but are not part of MnuToolsGroup.
			if(!ApplicationManager.IsRemoteDesktopManager)
			{
				return;
			}
			#region Tool
			MnuToolsGroup.Name = "MnuToolsGroup";
			MnuToolsGroup.Text = UIResources.mnuToolsGroup;
			// Like MnuOpen, the group parent uses emptySelector, and its children carry the real
			// handlers.
			MnuToolsGroup.Command = new Command
			{
				Handler = emptySelector,
				Target = this,
			};

			// The dropdown uses SepTools1 and SepTools2 to form three groups: inventory report;
			// Wake-on-LAN; then continuous ping, ping and trace route.
			MnuToolsGroup.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				MnuInventoryReport,
				SepTools1,
				MnuWakeOnLan,
				SepTools2,
				MnuContinuousPingConnection,
				MnuPingConnection,
				MnuTraceRouteConnection
			});
			#endregion

			#region MnuInventoryReport
			MnuInventoryReport.SvgName = SvgNames.InventoryReport;
			MnuInventoryReport.Name = "MnuInventoryReport";
			MnuInventoryReport.Text = UIResources.mnuInventoryReport;
			// Tool items that set a Tag use this same semicolon-separated string.
			// MnuContinuousPingConnection and MnuQuickConnect set none.
			MnuInventoryReport.Tag = "Small Ribbon;Large Ribbon;Ribbon;ShowText";
			MnuInventoryReport.Command = new Command
			{
				Target = this,
				Handler = MnuInventoryReport_Click
			};
			#endregion

			#region MnuTerminalSessions
			// MnuTerminalSessions uses a large image from ImageResources instead of an SvgName.
			MnuTerminalSessions.LargeImage = ImageResources.RibbonTerminalServicesLarge;
			MnuTerminalSessions.Name = "MnuTerminalSessions";
			MnuTerminalSessions.Text = UIResources.mnuTerminalSessions;
			MnuTerminalSessions.Tag = "Small Ribbon;Large Ribbon;Ribbon;ShowText";
			MnuTerminalSessions.Command = new Command
			{
				Target = this,
				Handler = MnuTerminalSessions_Click
			};
			#endregion

			#region MnuServerHomePage
			MnuServerHomePage.SvgName = SvgNames.Home;
			MnuServerHomePage.Name = "MnuServerHomePage";
			MnuServerHomePage.Text = UIResources.mnuServerHomePage;
			MnuServerHomePage.Tag = "Small Ribbon;Large Ribbon;Ribbon;ShowText";
			MnuServerHomePage.Command = new Command
			{
				Target = this,
				Handler = MnuServerHomePage_Click
			};
			#endregion

			#region MnuServerRemoteManagement
			MnuServerRemoteManagement.SvgName = SvgNames.HomeManagement;
			MnuServerRemoteManagement.Name = "MnuServerRemoteManagement";
			MnuServerRemoteManagement.Text = UIResources.mnuServerRemoteManagement;
			MnuServerRemoteManagement.Tag = "Small Ribbon;Large Ribbon;Ribbon;ShowText";
			MnuServerRemoteManagement.Command = new Command
			{
				Target = this,
				Handler = MnuServerRemoteManagement_Click
			};
			#endregion

			#region MnuPingConnection
			MnuPingConnection.SvgName = SvgNames.Ping;
			MnuPingConnection.Name = "MnuPingConnection";
			MnuPingConnection.Tag = "Small Ribbon;Large Ribbon;Ribbon;ShowText";
			MnuPingConnection.Text = UIResources.mnuPingConnection;
			MnuPingConnection.Command = new Command
			{
				Target = this,
				Handler = MnuPingConnection_Click
			};
			#endregion

			#region MnuContinuousPingConnection
			MnuContinuousPingConnection.SvgName = SvgNames.PingContinuously;
			MnuContinuousPingConnection.Name = "MnuContinuousPingConnection";
			MnuContinuousPingConnection.Text = UIResources.mnuContinuousPingConnection;
			MnuContinuousPingConnection.Command = new Command
			{
				Target = this,
				Handler = MnuContinuousPingConnection_Click
			};
			#endregion

			#region MnuQuickConnect
			// MnuQuickConnect has only a template image and takes its text from the tray icon
			// resource.
			MnuQuickConnect.TemplateImage = Resources.QuickConnectTemplate;
			MnuQuickConnect.Name = "MnuQuickConnect";
			MnuQuickConnect.Text = UIResources.mnuTrayiconQuickConnect;
			MnuQuickConnect.Command = new Command
			{
				Target = this,
				Handler = MnuQuickConnect_Click
			};
			#endregion

			#region MnuTraceRouteConnection
			MnuTraceRouteConnection.SvgName = SvgNames.TraceRoute;
			MnuTraceRouteConnection.Name = "MnuTraceRouteConnection";
			MnuTraceRouteConnection.Tag = "Small Ribbon;Large Ribbon;Ribbon;ShowText";
			MnuTraceRouteConnection.Text = UIResources.mnuTraceRouteConnection;
			MnuTraceRouteConnection.Command = new Command
			{
				Target = this,
				Handler = MnuTraceRouteConnection_Click
			};
			#endregion

			#region MnuWakeOnLan
			MnuWakeOnLan.SvgName = SvgNames.WakeOnLan;
			MnuWakeOnLan.Name = "MnuWakeOnLan";
			MnuWakeOnLan.Tag = "Small Ribbon;Large Ribbon;Ribbon;ShowText";
			MnuWakeOnLan.Text = UIResources.mnuWakeOnLan;
			MnuWakeOnLan.Command = new Command
			{
				Target = this,
				Handler = MnuWakeOnLan_Click
			};
			#endregion
		}

		/// <summary>
		/// Configures the expand-all and collapse-all items, each bound to its own click handler on
		/// this manager.
		/// </summary>
		private void InitTreeViewMenus()
		{
			#region MnuExpandAll
			MnuExpandAll.SvgName = SvgNames.ExpandAll;
			MnuExpandAll.Name = "MnuExpandAll";
			MnuExpandAll.Text = UIResources.mnuExpandAll;
			MnuExpandAll.Command = new Command
			{
				Target = this,
				Handler = MnuExpandAll_Click
			};
			#endregion

			#region MnuCollapseAll
			MnuCollapseAll.SvgName = SvgNames.CollapseAll;
			MnuCollapseAll.Name = "MnuCollapseAll";
			MnuCollapseAll.Text = UIResources.mnuCollapseAll;
			MnuCollapseAll.Command = new Command
			{
				Target = this,
				Handler = MnuCollapseAll_Click
			};
			#endregion
		}
	}
}
