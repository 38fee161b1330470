/*
 * Shows favorite connections either as a flat list or as a tree of custom folders, each placed on
 * its own item in one tab view. UseCustomFolders, derived from the options and the current filter,
 * decides which one is active. AwakeFromNib builds both child controllers, the action bar buttons
 * and the options menu. LoadFavoriteConnections then reloads the active view, and
 * RefreshTabViewResult switches the tab and the visibility of the buttons. The controller observes
 * the tree's selected node so it can show or hide the remove button, and unregisters that observer
 * on Dispose.
 */
using System;
using Foundation;
using AppKit;
using System.Collections.Generic;
using Client;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Client.Controls.ActionBar;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager
{
	[Register("NavigationFavoriteViewController")]
	public class NavigationFavoriteViewController : BaseViewController
	{
		/// <summary>
		/// One instance is shared by the tree controller and the new-folder and remove-folder
		/// actions.
		/// </summary>
		FavoriteCustomFolderManager FavoriteCustomFolderManager = new FavoriteCustomFolderManager();
		protected override void Dispose(bool disposing)
		{
			// Removes the selected-node observer that AwakeFromNib registered, before the base
			// disposal runs.
			ConnectionTreeViewController.RemoveObserver(this, ConnectionTreeViewController.SelectedNodeKey, IntPtr.Zero);
			base.Dispose(disposing);
		}

		public ConnectionListViewController ConnectionListViewController
		{
			get { return this._connectionListViewController; }
			set { this._connectionListViewController = value; }
		}
		private ConnectionListViewController _connectionListViewController;

		private NSButton newFolderActionButton;
		private NSButton removeFolderActionButton;
		private NSTabViewItem viewConnectionList;
		private MenuItem mnuApplyFilter;
		private MenuItem mnuShowSubConnections;
		private NSTabViewItem viewConnectionTreeView;
		private ConnectionTreeViewController _connectionTreeViewController;

		public ConnectionTreeViewController ConnectionTreeViewController
		{
			get { return this._connectionTreeViewController; }
			set { this._connectionTreeViewController = value; }
		}

		/// <summary>
		/// Returns the tree controller in custom folder mode and the list controller otherwise,
		/// matching the selected tab.
		/// </summary>
		public IConnectionSourceMac CurrentConnectionSource
		{
			get
			{
				if (this.UseCustomFolders)
                {
					return this.ConnectionTreeViewController;
                }
				return this.ConnectionListViewController;
			}
		}
		
		[Export("applyFilter")]
		public bool ApplyFilter
		{
			// The value is stored in the options rather than a field. Setting it saves the options
			// and reloads, and because UseCustomFolders reads the same option, the reload can
			// switch between tree and list mode.
			get { return OptionManager.Options.FavoriteApplyFilter; }
			set
			{
				WillChangeValue("applyFilter");
				OptionManager.Options.FavoriteApplyFilter = value;
				OptionManager.SaveOptions();

				LoadFavoriteConnections();

				DidChangeValue("applyFilter");
			}
		}

		[Export("ignoreSubConnection")]
		public bool IgnoreSubConnection
		{
			// Stores the inverse of FavoriteShowSubConnections: assigning true saves false, so
			// sub-connections are hidden.
			get { return !OptionManager.Options.FavoriteShowSubConnections; }
			set
			{
				WillChangeValue("ignoreSubConnection");
				OptionManager.Options.FavoriteShowSubConnections = !value;
				OptionManager.SaveOptions();

				LoadFavoriteConnections();

				DidChangeValue("ignoreSubConnection");
			}
		}

		public NavigationFavoriteViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NavigationFavoriteViewController(NSCoder coder) : base(coder)
		{
		}

		public NavigationFavoriteViewController() : base("NavigationFavoriteView", NSBundle.MainBundle)
		{
		}

		[Outlet]
		private Client.Controls.ActionBar abActions { get; set; }

		[Outlet]
		private NSTabView tabView { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (tabView != null)
			{
				tabView.Dispose();
				tabView = null;
			}

			if (abActions != null)
			{
				abActions.Dispose();
				abActions = null;
			}
		}

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

			// Both child views take the tab view's frame and resize with it, so either one fills
			// the pane when its tab is selected.
			ConnectionListViewController = new ConnectionListViewController();
			ConnectionListViewController.AllowCredentials = true;
			ConnectionListViewController.View.Frame = tabView.Frame;
			ConnectionListViewController.View.AutoresizingMask = AppKit.NSViewResizingMask.WidthSizable | AppKit.NSViewResizingMask.HeightSizable;

            viewConnectionList = new NSTabViewItem();
			viewConnectionList.View = ConnectionListViewController.View;
            tabView.Add(viewConnectionList);

            ConnectionTreeViewController = new ConnectionTreeViewController();
			// The tree runs in Virtual mode on the favorites folder manager and uses the Favorite
			// context menu.
			ConnectionTreeViewController.Mode = ConnectionTreeMode.Virtual;
			ConnectionTreeViewController.CustomFolderManager = FavoriteCustomFolderManager;
			ConnectionTreeViewController.View.Frame = tabView.Frame;
			ConnectionTreeViewController.View.AutoresizingMask = AppKit.NSViewResizingMask.WidthSizable | AppKit.NSViewResizingMask.HeightSizable;

			ConnectionTreeViewController.Initialize(ConnectionRightMouseMenu.Favorite);
			// Selection changes arrive in ObserveValue, which updates the remove button.
			ConnectionTreeViewController.AddObserver(this, ConnectionTreeViewController.SelectedNodeKey, NSKeyValueObservingOptions.New, IntPtr.Zero);
			viewConnectionTreeView = new NSTabViewItem();
            viewConnectionTreeView.View = ConnectionTreeViewController.View;
            tabView.Add(viewConnectionTreeView);

			this.newFolderActionButton = abActions.AddActionButton((sender, e) =>
			{
				// The dialog starts from the currently selected folder. Only on OK is the new
				// folder added under it and the view reloaded.
				var folderController = new NewFavoriteFolderViewController(ConnectionTreeViewController.CurrentCustomFolder);
				var ret = DialogHelper.RunSheetForController(folderController);

				if (ret == System.Windows.Forms.DialogResult.OK)
				{
					FavoriteCustomFolderManager.AddFolder(ConnectionTreeViewController.CurrentCustomFolder, folderController.Folder);
					LoadFavoriteConnections();
				}
			}, NSImage.ImageNamed(ImagesPath.NewFolder), UIResources.butNewFolder);
			removeFolderActionButton = abActions.AddActionButton((sender, e) =>
			{
				// Deletes the selected custom folder and reloads, so the tree no longer shows it.
				FavoriteCustomFolderManager.DeleteFolder(ConnectionTreeViewController.CurrentCustomFolder);
				LoadFavoriteConnections();
            }, NSImage.ImageNamed(ImagesPath.Remove), UIResources.butRemove);

			// The remove button is visible only when CurrentCustomFolderIsEmpty is true.
			// ObserveValue keeps this in sync as the selection changes.
			removeFolderActionButton.Hidden = !this.ConnectionTreeViewController.CurrentCustomFolderIsEmpty;

			mnuApplyFilter = new MenuItem(UIResources.lblApplyFilter);
			// The menu checkmark follows ApplyFilter, and clicking the item runs its setter, which
			// saves the option and reloads.
			mnuApplyFilter.NativeItem.Bind(new NSString("State"), this, "applyFilter", ObjectHelper.NSDictionaryEmpty);

			mnuShowSubConnections = new MenuItem(UIResources.mnuShowSubConnections);
			// Bound through a negate transformer, so the checkmark is on when sub-connections are
			// shown, meaning IgnoreSubConnection is false.
			mnuShowSubConnections.NativeItem.Bind(new NSString("State"), this, "ignoreSubConnection", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));

			var optionButton = abActions.AddMenuButton(NSImage.ImageNamed(ImagesPath.SettingGear), mnuApplyFilter, mnuShowSubConnections);
        }

		public void LoadFavoriteConnections()
		{
			// Tree mode only refreshes the tree. List mode pushes the current filter and
			// sub-connection settings into the list before loading the MRU favorites.
			if (this.UseCustomFolders)
			{
				this.ConnectionTreeViewController.RefreshView(true);
			}
			else 
			{
				this.ConnectionListViewController.AlternatingRow = true;
				this.ConnectionListViewController.UseOptionFilter = ApplyFilter;
				this.ConnectionListViewController.IgnoreSubConnection = IgnoreSubConnection;
				this.ConnectionListViewController.LoadConnections(FavoriteManager.GetFavorites(FavoriteView.Mru));

			}
			// Runs after either load so that the visible tab and the buttons match the mode that
			// UseCustomFolders now reports.
			this.RefreshTabViewResult();
		}

		public override void ObserveValue(NSString keyPath, NSObject observed, NSDictionary change, IntPtr context)
		{
			// Only selection changes from this controller's own tree are handled here; every other
			// notification goes to the base class.
			if (keyPath == this.ConnectionTreeViewController.SelectedNodeKey && observed.Equals(this.ConnectionTreeViewController))
			{
				this.removeFolderActionButton.Hidden = !this.ConnectionTreeViewController.CurrentCustomFolderIsEmpty;
			}
			else
			{
				base.ObserveValue(keyPath, observed, change, context);
			}
		}

		private void RefreshTabViewResult() 
		{
			this.tabView.Select(this.UseCustomFolders ? this.viewConnectionTreeView : this.viewConnectionList);
			// The new-folder button appears only in folder mode, and the sub-connection menu item
			// appears only in list mode.
			this.newFolderActionButton.Hidden = !this.UseCustomFolders;
			this.mnuShowSubConnections.Hidden = this.UseCustomFolders;
		}
		public bool UseCustomFolders
		{
			get
			{
				// List mode is chosen when a filter is both applied and non-empty, or when legacy
				// favorites are on. For example, FavoriteApplyFilter true with Filter "abc" gives
				// false, but FavoriteApplyFilter true with an empty Filter and legacy off gives
				// true.
				return (OptionManager.Options.FavoriteApplyFilter && !string.IsNullOrEmpty(FilterManager.Filter)) || OptionManager.Options.UseLegacyFavorites ? false : true;
			}
		}
	}
}
