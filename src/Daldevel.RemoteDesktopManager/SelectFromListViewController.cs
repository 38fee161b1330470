using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectFromListViewController")]
	public class SelectFromListViewController : BaseViewController
	{
		private bool _multiSelect;
		private float _width = 600;

		#region Constructors

		public SelectFromListViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectFromListViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectFromListViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectFromListViewController(Core.DataTable values, ColumnBinding[] bindings, bool multiSelect = false) : base(nameof(SelectFromListViewController), NSBundle.MainBundle)
		{
			ListModel = new DataTableModel(values);
			Bindings = bindings;
			MultiSelect = multiSelect;
		}

		#endregion

		public DataTableModel ListModel { get; set; }

		public ColumnBinding[] Bindings { get; set; }

		[Export("multiSelect")]
		public bool MultiSelect
		{
			get { return _multiSelect; }
			set
			{
				WillChangeValue("multiSelect");
				_multiSelect = value;
				DidChangeValue("multiSelect");
			}
		}

		[Export("width")]
		public float Width
		{
			get { return _width; }
			set
			{
				WillChangeValue("width");
				_width = value;
				DidChangeValue("width");
			}
		}

		public DialogResult DialogResult { get; set; }

		private readonly List<NSButton> _additionalDialogControls = new List<NSButton>();

		public override IEnumerable<NSControl> AdditionalDialogControls
		{
			get { return _additionalDialogControls; }
		}

		public void AddAdditionalButton(string text, EventHandler clickEvent)
		{
			var button = new NSButton();
			button.Title = text;
			button.Activated += clickEvent;
			_additionalDialogControls.Add(button);
		}

		public override bool OnBeforeOKClick()
		{
			return ListModel.HasSelection;
		}

		/// <summary>The table of the rows, a column for each binding; the rows the user selects are the list's selection.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var table = new NSTableView { AllowsMultipleSelection = MultiSelect, DataSource = new RowsDataSource(ListModel) };
			foreach (var binding in Bindings ?? new ColumnBinding[0])
			{
				table.AddColumn(new NSTableColumn(binding.DataPropertyName) { Title = binding.HeaderText ?? string.Empty });
			}

			table.SelectionDidChange += (sender, e) => ListModel.SelectionIndexes = table.SelectedRows;
			View.AddSubview(table);
		}

		private sealed class RowsDataSource : NSTableViewDataSource
		{
			private readonly DataTableModel list;

			public RowsDataSource(DataTableModel list)
			{
				this.list = list;
			}

			public override nint GetRowCount(NSTableView tableView) => list.RowCount;

			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row) =>
				new NSString(list.RowsReadOnly.ElementAt((int)row)[tableColumn.Identifier]?.ToString() ?? string.Empty);
		}
	}
}
