using System.Linq;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BaseArrayModel")]
	public class BaseArrayModel : NSObject
	{
		private NSMutableArray _contentArray = new NSMutableArray();
		private NSIndexSet _selectionIndexes = new NSIndexSet();

		[Export("ContentArray")]
		public NSMutableArray ContentArray
		{
			get { return _contentArray; }
			set
			{
				WillChangeValue("ContentArray");
				_contentArray = value ?? new NSMutableArray();
				DidChangeValue("ContentArray");
			}
		}

		[Export("SelectionIndexes")]
		public NSIndexSet SelectionIndexes
		{
			get { return _selectionIndexes; }
			set
			{
				WillChangeValue("SelectionIndexes");
				WillChangeValue("SelectedObject");
				_selectionIndexes = value ?? new NSIndexSet();
				DidChangeValue("SelectedObject");
				DidChangeValue("SelectionIndexes");
				SelectionIndexDidChange();
			}
		}

		/// <summary>
		/// The first selected item, or null.
		/// </summary>
		[Export("SelectedObject")]
		public NSObject SelectedObject
		{
			get
			{
				foreach (var index in _selectionIndexes)
				{
					if (index < _contentArray.Count)
					{
						return _contentArray.GetItem<NSObject>(index);
					}
				}

				return null;
			}
		}

		/// <summary>Adds the item at the end; returns its index.</summary>
		public int InsertObject(NSObject item)
		{
			WillChangeValue("ContentArray");
			_contentArray.Add(item);
			DidChangeValue("ContentArray");
			return (int)_contentArray.Count - 1;
		}

		public void InsertObjects(NSObject[] items)
		{
			WillChangeValue("ContentArray");
			_contentArray.AddObjects(items ?? new NSObject[0]);
			DidChangeValue("ContentArray");
		}

		public void RemoveAllObjects()
		{
			WillChangeValue("ContentArray");
			_contentArray.RemoveAllObjects();
			DidChangeValue("ContentArray");
			SelectionIndexes = new NSIndexSet();
		}

		/// <summary>
		/// Called once the selection has changed.
		/// </summary>
		protected virtual void SelectionIndexDidChange()
		{
		}
	}

	/// <summary>
	/// The list model the views make and bind to.
	/// </summary>
	[Register("SimpleArrayModel")]
	public class SimpleArrayModel : BaseArrayModel
	{
	}

	/// <summary>
	/// The same for a tree controller: the top items (each holds its children) and the selection.
	/// </summary>
	[Register("SimpleTreeModel")]
	public class SimpleTreeModel : SimpleArrayModel
	{
	}

	/// <summary>
	/// A column of a table that shows a data list: its name, title, bound property and width.
	/// </summary>
	public class ColumnBinding
	{
		public string Name { get; set; }

		public string HeaderText { get; set; }

		public string DataPropertyName { get; set; }

		public float Width { get; set; }
	}
}
