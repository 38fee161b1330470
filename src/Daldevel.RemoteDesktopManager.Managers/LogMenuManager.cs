using System;
using System.Linq;
using System.Text;
using AppKit;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class LogMenuManager
	{
		private NSMenu menu;
		private NSTableView tableView;
		private NSArrayController arrayController;

		/// <summary>
		/// The log entries the list shows.
		/// </summary>
		public ConnectionLogEntity[] DataSource { get; set; } = new ConnectionLogEntity[0];

		/// <summary>
		/// The user asked to load the entries again.
		/// </summary>
		public event EventHandler OnRefreshData;

		public void Initialize(NSMenu contextMenu, ConnectionLogEntity[] dataSource, NSTableView table, NSArrayController controller)
		{
			this.menu = contextMenu;
			this.tableView = table;
			this.arrayController = controller;
			this.DataSource = dataSource ?? new ConnectionLogEntity[0];

			if (this.menu == null)
			{
				return;
			}

			this.menu.AddItem(new NSMenuItem(UIResources.mnuRefresh, (sender, e) => this.OnRefreshData?.Invoke(this, EventArgs.Empty)));
			this.menu.AddItem(new NSMenuItem(UIResources.mnuCopy, (sender, e) => this.CopySelection()));
		}

		private ConnectionLogEntity[] GetSelection()
		{
			if (this.arrayController == null)
			{
				return new ConnectionLogEntity[0];
			}

			var selected = this.arrayController.SelectedObjects.OfType<ConnectionLogEntityModel>().Select(m => m.ConnectionLogEntity).ToArray();
			if (selected.Length == 0 && this.tableView != null && this.tableView.ClickedRow > -1)
			{
				var arranged = this.arrayController.ArrangedObjects();
				var row = (int)this.tableView.ClickedRow;
				if (row < arranged.Length && arranged[row] is ConnectionLogEntityModel model)
				{
					selected = new[] { model.ConnectionLogEntity };
				}
			}

			return selected;
		}

		private void CopySelection()
		{
			var selected = this.GetSelection();
			if (selected.Length == 0)
			{
				return;
			}

			var text = new StringBuilder();
			foreach (var entity in selected)
			{
				text.AppendLine(string.Join("\t", entity.ConnectionName, entity.Username, entity.MachineName, entity.StartDateTime, entity.EndDateTime));
			}

			var pasteboard = NSPasteboard.GeneralPasteboard;
			pasteboard.ClearContents();
			pasteboard.SetStringForType(text.ToString(), NSPasteboard.NSPasteboardTypeString);
		}
	}
}
