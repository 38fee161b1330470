using System;
using System.Linq;
using AppKit;
using Foundation;

namespace Client
{
	[Register("SourceListView")]
	public class SourceListView : NSOutlineView
	{
		private HeaderListItem[] _headers = new HeaderListItem[0];

		#region Constructors

		public SourceListView()
		{
			Initialize();
		}

		public SourceListView(IntPtr handle)
			: base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public SourceListView(NSCoder coder)
			: base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
			DataSource = new SourceListDataSource(this);
			Delegate = new SourceListDelegate();
		}

		#endregion

		/// <summary>The selected item changed (null when none is selected).</summary>
		public event Action<StandardListItem> OnSelectionChanged;

		public HeaderListItem[] Headers
		{
			get { return _headers; }
		}

		public StandardListItem SelectedItem
		{
			get { return ItemAtRow(SelectedRow) as StandardListItem; }
		}

		/// <summary>Shows these headers and their items, expanded.</summary>
		public void LoadItems(HeaderListItem[] headers)
		{
			_headers = headers ?? new HeaderListItem[0];
			ReloadData();
			foreach (var header in _headers)
			{
				ExpandItem(header);
			}
		}

		private class SourceListDataSource : NSOutlineViewDataSource
		{
			private readonly SourceListView _owner;

			public SourceListDataSource(SourceListView owner)
			{
				_owner = owner;
			}

			public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
			{
				if (item == null)
				{
					return _owner._headers.Length;
				}

				var header = item as HeaderListItem;
				return header != null ? header.Items.Length : 0;
			}

			public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
			{
				if (item == null)
				{
					return _owner._headers[(int)childIndex];
				}

				return ((HeaderListItem)item).Items[(int)childIndex];
			}

			public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
			{
				return item is HeaderListItem;
			}

			public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
			{
				return new NSString(item?.ToString() ?? string.Empty);
			}
		}

		private class SourceListDelegate : NSOutlineViewDelegate
		{
			public override bool ShouldSelectItem(NSOutlineView outlineView, NSObject item)
			{
				return item is StandardListItem;
			}

			public override void SelectionDidChange(NSNotification notification)
			{
				var owner = (SourceListView)notification.Object;
				owner.OnSelectionChanged?.Invoke(owner.SelectedItem);
			}
		}
	}
}
