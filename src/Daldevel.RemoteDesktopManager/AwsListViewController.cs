using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public abstract class AwsListViewController<T> : NSViewController where T : class
	{
		private NSTableView table;
		private List<T> items = new List<T>();

		protected AwsListViewController(EmbeddedAwsViewController awsViewController)
		{
			AwsViewController = awsViewController;
		}

		/// <summary>The AWS console this page belongs to.</summary>
		protected EmbeddedAwsViewController AwsViewController { get; private set; }

		/// <summary>The columns: their title and the text of an item in them.</summary>
		protected abstract KeyValuePair<string, Func<T, string>>[] Columns { get; }

		public IReadOnlyList<T> Items
		{
			get { return items; }
		}

		/// <summary>The selected item, or null.</summary>
		public T CurrentItem
		{
			get
			{
				if (table == null)
				{
					return null;
				}

				var row = (int)table.SelectedRow;
				return row >= 0 && row < items.Count ? items[row] : null;
			}
		}

		public override void LoadView()
		{
			var scrollView = new NSScrollView(new CGRect(0, 0, 600, 400))
			{
				HasVerticalScroller = true,
				HasHorizontalScroller = true,
				AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
			};

			table = new NSTableView(new CGRect(0, 0, 600, 400));
			var columns = Columns;
			for (var i = 0; i < columns.Length; i++)
			{
				table.AddColumn(new NSTableColumn(i.ToString()) { Title = columns[i].Key });
			}

			table.DataSource = new ItemsDataSource(this);
			table.SelectionDidChange += (sender, e) => OnSelectionChanged();

			scrollView.DocumentView = table;
			View = scrollView;
		}

		/// <summary>Shows these items (the previous ones are replaced).</summary>
		public void LoadDataInControls(List<T> data)
		{
			items = data ?? new List<T>();
			if (table == null)
			{
				LoadView();
			}

			table.ReloadData();
			OnSelectionChanged();
		}

		/// <summary>The selection changed: the actions of the console follow it.</summary>
		protected virtual void OnSelectionChanged()
		{
		}

		private string TextOf(nint column, nint row)
		{
			var columns = Columns;
			if (row < 0 || row >= items.Count || column < 0 || column >= columns.Length)
			{
				return string.Empty;
			}

			return columns[(int)column].Value(items[(int)row]) ?? string.Empty;
		}

		private class ItemsDataSource : NSTableViewDataSource
		{
			private readonly AwsListViewController<T> owner;

			public ItemsDataSource(AwsListViewController<T> owner)
			{
				this.owner = owner;
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return owner.items.Count;
			}

			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				int column;
				return new NSString(int.TryParse(tableColumn.Identifier, out column) ? owner.TextOf(column, row) : string.Empty);
			}
		}
	}
}
