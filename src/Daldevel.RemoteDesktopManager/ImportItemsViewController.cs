using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ImportItemsViewController")]
	public class ImportItemsViewController : BaseViewController
	{
		private readonly List<ImportItem> items = new List<ImportItem>();

		public ImportItemsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ImportItemsViewController(NSCoder coder) : base(coder)
		{
		}

		public ImportItemsViewController() : base("ImportItemsViewController", NSBundle.MainBundle)
		{
		}

		public IReadOnlyList<ImportItem> Items
		{
			get { return items; }
		}

		/// <summary>The items checked.</summary>
		public ImportItem[] SelectedImportItems
		{
			get { return items.Where(i => i.Selected).ToArray(); }
		}

		public void LoadItems(ImportItem[] importItems)
		{
			WillChangeValue("items");
			items.Clear();
			items.AddRange((importItems ?? new ImportItem[0]).Where(i => i != null));
			DidChangeValue("items");
		}

		[Action("butSelectAll_Click:")]
		public void SelectAll(NSObject sender)
		{
			SetSelected(true);
		}

		[Action("butSelectNone_Click:")]
		public void SelectNone(NSObject sender)
		{
			SetSelected(false);
		}

		private void SetSelected(bool selected)
		{
			foreach (var item in items)
			{
				item.Selected = selected;
			}
		}
	}
}
