/*
 * Builds and runs the toolbar controls for choosing a repository: a pop-up list filled from
 * RepositoryManager, a refresh button, and a search button that opens repository selection.
 * RefreshRepositories rebuilds the list, leaving out repositories not allowed offline while
 * OfflineManager reports offline, and then reselects the repository that was current. Picking an
 * entry calls SelectRepository, which passes the selected ID to
 * RepositoryManager.ChangeRepository. A refreshing flag makes any nested activation during that
 * call return at once. Initialize wires every handler, including a data source subscription that
 * rebuilds the list.
 */
using AppKit;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Client.Scaffolds;
using Core.Graphics;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	public class RepositoryListViewController : BaseViewController
	{
		/// <summary>
		/// Each menu item holds a RepositoryEntityModel as its RepresentedObject, and the
		/// Repository property reads and writes the selection through it.
		/// </summary>
		private readonly NSPopUpButton _cbListToolbarItem = new NSPopUpButton();
		private readonly RDMToolbarButton _btnRefreshToolbarItem = new RDMToolbarButton();
		/// <summary>
		/// Set only while SelectRepository runs, so that a nested activation returns without
		/// changing the repository again.
		/// </summary>
		private bool refreshing;
		private readonly NSImage image = (NSImage)ImageResources.RibbonRepositorySmall;
		private readonly RDMToolbarButton _btnSearchToolbarItem = new RDMToolbarButton();

		public RepositoryListViewController()
		{
		}

		public NSPopUpButton ListToolbarItem
		{
			get
			{
				return this._cbListToolbarItem;
			}
		}

		public RDMToolbarButton RefreshButton
		{
			get { return this._btnRefreshToolbarItem; }
		}

		/// <summary>
		/// Returns null when nothing is selected or the selected item carries no
		/// RepositoryEntityModel.
		/// </summary>
		public RepositoryEntity Repository
		{
			get
			{
				if (this.ListToolbarItem.SelectedItem == null)
				{
					return null;
				}

				var repo = this.ListToolbarItem.SelectedItem.RepresentedObject as RepositoryEntityModel;
				if (repo == null)
				{
					return null;
				}

				return repo.Repository;
			}

			// Ignores null. It also does nothing unless an item carrying a model is already
			// selected.
			set
			{
				if (value == null)
				{
					return;
				}

				if (this.ListToolbarItem.SelectedItem == null)
				{
					return;
				}

				var representedObject = this.ListToolbarItem.SelectedItem.RepresentedObject as RepositoryEntityModel;
				if (representedObject == null)
				{
					return;
				}

				var selectedRepository = representedObject.Repository;

				// This is a reference comparison, so the method skips the scan only when the same
				// instance is already selected.
				if (selectedRepository != null && selectedRepository == value)
				{
					return;
				}

				// Items are matched by IDString, so a different object for the same repository
				// still selects its entry. An item without a model ends the whole scan.
				foreach (var repo in this.ListToolbarItem.Items())
				{
					var m = repo.RepresentedObject as RepositoryEntityModel;
					if (m == null)
					{
						return;
					}

					var repository = m.Repository;
					if (repository != null)
					{
						if (repository.IDString == value.IDString)
						{
							this.ListToolbarItem.SelectItem(repo);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// With reload true, RepositoryManager.Refresh(true) runs first. Otherwise the list is
		/// rebuilt from the repositories the manager already holds.
		/// </summary>
		public void RefreshRepositories(bool reload = false)
		{
			if (reload)
			{
				RepositoryManager.Refresh(true);
			}

			// Captured before the items are cleared, so the selection can be restored by ID
			// afterward.
			var current = RepositoryManager.Repository;

			this.ListToolbarItem.RemoveAllItems();
			if (RepositoryManager.Repositories != null)
			{
				foreach (var repo in RepositoryManager.Repositories)
				{
					if (OfflineManager.IsOffline)
					{
						if (!repo.IsAllowedOffline)
						{
							continue;
						}
					}

					var item = new NSMenuItem(repo.Name) { Image = image, RepresentedObject = new RepositoryEntityModel(repo) };
					this.ListToolbarItem.Menu.AddItem(item);
				}
			}

			// If current is null or is no longer listed, the setter leaves the selection as it is.
			this.Repository = current;
		}

		public RDMToolbarButton SearchToolbarItem
		{
			get { return this._btnSearchToolbarItem; }
		}

		protected override void Initialize()
		{
			// A data source change rebuilds the list without asking the manager to reload.
			Kernel.DataSourceService.DataSourceChanged += (sender, e) => this.RefreshRepositories();

			this._btnSearchToolbarItem.ImageTemplate = RDMToolbarButtonImageTemplate.Search;
			this._btnSearchToolbarItem.ImagePosition = NSCellImagePosition.ImageLeft;
			this._btnSearchToolbarItem.ToolTip = UIResources.mnuRepositories;
			this._btnSearchToolbarItem.Target = this;

			this._btnSearchToolbarItem.Activated += (sender, e) => this.OpenRepositoryConfiguration();

			this._cbListToolbarItem.Cell.ControlSize = NSControlSize.Small;
			this._cbListToolbarItem.Bordered = false;
			this._cbListToolbarItem.Alignment = NSTextAlignment.Justified;
			this._cbListToolbarItem.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;

			this._cbListToolbarItem.Activated += (sender, e) => this.SelectRepository();

			this._btnRefreshToolbarItem.ImageTemplate = RDMToolbarButtonImageTemplate.Refresh;
			this._btnRefreshToolbarItem.ImagePosition = NSCellImagePosition.ImageLeft;
			this._btnRefreshToolbarItem.ToolTip = UIResources.mnuRefresh;
			this._btnRefreshToolbarItem.Activated += (sender, e) => RefreshRepositories(true);


			base.Initialize();
		}

		private void SelectRepository()
		{
			if (this.refreshing)
			{
				return;
			}

			using (var disp = new SetControlStatesDisabler(true))
			{
				this.refreshing = true;
				try
				{
					// Returning here still runs the finally block, which clears the flag.
					if (this.Repository == null)
					{
						return;
					}

					RepositoryManager.ChangeRepository(this.Repository.ID);
				}
				finally
				{
					this.refreshing = false;
				}
			}
		}

		private void OpenRepositoryConfiguration()
		{
			// A null result means no repository was chosen. Otherwise the choice is selected in
			// the list and then applied.
			var repo = ActionManager.SelectRepository(this.Repository);
			if (repo == null)
			{
				return;
			}

			this.Repository = repo;
			SelectRepository();
		}
	}
}
