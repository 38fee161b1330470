using System.Collections.Generic;
using System.Linq;
using Core;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DataTableModel")]
	public class DataTableModel : NSObject
	{
		private NSIndexSet _selectionIndexes = new NSIndexSet();

		public DataTableModel()
			: this(new DataTable())
		{
		}

		public DataTableModel(DataTable backingTable)
		{
			BackingTable = backingTable ?? new DataTable();
		}

		public DataTable BackingTable { get; private set; }

		/// <summary>
		/// The rows, in the order the table holds them.
		/// </summary>
		public IEnumerable<DataRow> RowsReadOnly
		{
			get { return BackingTable.Rows.AsReadOnly(); }
		}

		/// <summary>
		/// The rows, each a dictionary of its columns' values (what the columns of a table bind to).
		/// </summary>
		[Export("rows")]
		public NSArray Rows
		{
			get
			{
				var keys = BackingTable.Columns.Select(column => (NSObject)new NSString(column.ColumnName)).ToArray();
				return NSArray.FromNSObjects(RowsReadOnly.Select(row => NSDictionary.FromObjectsAndKeys(row.ItemArray.Select(value => value as NSObject ?? new NSString(value?.ToString() ?? string.Empty)).ToArray(), keys)).ToArray());
			}
		}

		[Export("rowCount")]
		public int RowCount
		{
			get { return BackingTable.Rows.Count; }
		}

		[Export("selectionIndexes")]
		public NSIndexSet SelectionIndexes
		{
			get { return _selectionIndexes; }
			set
			{
				WillChangeValue("selectionIndexes");
				WillChangeValue("canRemove");
				_selectionIndexes = value ?? new NSIndexSet();
				DidChangeValue("canRemove");
				DidChangeValue("selectionIndexes");
			}
		}

		/// <summary>
		/// A row is selected (what the OK and remove buttons bind to).
		/// </summary>
		[Export("canRemove")]
		public bool HasSelection
		{
			get { return CurrentRow != null; }
		}

		/// <summary>
		/// The first selected row, or null.
		/// </summary>
		public DataRow CurrentRow
		{
			get
			{
				foreach (var index in _selectionIndexes.OrderBy(i => (ulong)i))
				{
					if ((ulong)index < (ulong)BackingTable.Rows.Count)
					{
						return BackingTable.Rows[(int)(ulong)index];
					}
				}

				return null;
			}
		}

		public void SelectRow(uint rowIndex)
		{
			SelectionIndexes = new NSIndexSet(rowIndex);
		}

		public void CancelSelection()
		{
			SelectionIndexes = new NSIndexSet();
		}
	}
}
