using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectPAMEntryViewController")]
	public class SelectPAMEntryViewController : BaseViewController
	{
		private BrokeringTreeItem _selected;

		public SelectPAMEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectPAMEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectPAMEntryViewController(BrokeringTreeItem root) : base("SelectPAMEntryView", NSBundle.MainBundle)
		{
			var accounts = new List<KeyValuePair<string, BrokeringTreeItem>>();
			if (root != null)
			{
				Collect(root.Children, string.Empty, accounts);
			}

			Accounts = accounts.ToArray();
		}

		/// <summary>The accounts with their folder path ("Folder\Account").</summary>
		public KeyValuePair<string, BrokeringTreeItem>[] Accounts { get; private set; } = new KeyValuePair<string, BrokeringTreeItem>[0];

		/// <summary>The chosen account; null while none is chosen.</summary>
		public BrokeringTreeItem SelectedEntry
		{
			get { return _selected; }
			set
			{
				WillChangeValue("entryName");
				_selected = value != null && !value.IsFolder ? value : null;
				DidChangeValue("entryName");
			}
		}

		public string EntryID
		{
			get { return _selected != null ? _selected.ID : string.Empty; }
		}

		[Export("entryName")]
		public string EntryName
		{
			get { return _selected != null ? _selected.Name : string.Empty; }
		}

		public override bool OnBeforeOKClick()
		{
			return _selected != null && base.OnBeforeOKClick();
		}

		private static void Collect(IEnumerable<BrokeringTreeItem> items, string path, List<KeyValuePair<string, BrokeringTreeItem>> accounts)
		{
			foreach (var item in (items ?? Enumerable.Empty<BrokeringTreeItem>()).Where(i => i != null))
			{
				var itemPath = string.IsNullOrEmpty(path) ? item.Name : path + DataSourceConstants.GroupSeparator + item.Name;
				if (item.IsFolder || (item.Children != null && item.Children.Count > 0))
				{
					Collect(item.Children, itemPath, accounts);
				}
				else
				{
					accounts.Add(new KeyValuePair<string, BrokeringTreeItem>(itemPath, item));
				}
			}
		}
	}
}
