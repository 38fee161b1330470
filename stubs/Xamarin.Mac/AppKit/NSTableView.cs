// Stands in for the macOS framework (AppKit): table and outline views. ReloadData asks the data source (or the bound
// array/tree controller) for the rows and the delegate for the views of the cells; selection goes through the delegate.
// A table column's value binding (to an array controller's arrangedObjects.key) gives the table its rows, one a value,
// and each cell view its object value and text, as Cocoa does; the table reloads when they change. Its selectionIndexes
// (a nib binds it to an array controller's) are the selected rows. An outline edits a cell in a field put in its row.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public partial class NSTableColumn : NSObject
	{
		public NSTableColumn () { }

		public NSTableColumn (string identifier) { Identifier = identifier; }

		public NSTableColumn (NSCoder coder) { }

		public NSTableColumn (IntPtr handle) : base (handle) { }

		public virtual string Identifier { get; set; }

		public virtual string Title { get => HeaderCell.Title; set => HeaderCell.Title = value; }

		public virtual NSTableHeaderCell HeaderCell { get; set; } = new NSTableHeaderCell ();

		public virtual NSCell DataCell { get; set; } = new NSTextFieldCell ();

		public virtual NSTableView TableView { get; internal set; }

		public virtual nfloat Width { get; set; } = 100;

		public virtual nfloat MaxWidth { get; set; } = 100000;

		public virtual bool Editable { get; set; } = true;

		public virtual bool Hidden { get; set; }

		[Export ("value")]
		NSObject Value {
			get => Values;
			set {
				Values = value as NSArray;
				TableView?.ReloadData ();
			}
		}

		/// <summary>The values of the rows, one a row, that the value binding gives; null when the column is not bound.</summary>
		internal NSArray Values { get; private set; }
	}

	public partial class NSTableHeaderCell : NSTextFieldCell
	{
	}

	public partial class NSTableHeaderView : NSView
	{
		public NSTableHeaderView () { }

		public NSTableHeaderView (CGRect frameRect) : base (frameRect) { }

		public virtual NSTableView TableView { get; set; }
	}

	public partial class NSTableCellView : NSView
	{
		public NSTableCellView () { }

		public NSTableCellView (CGRect frameRect) : base (frameRect) { }

		public NSTableCellView (NSCoder coder) : base (coder) { }

		public NSTableCellView (IntPtr handle) : base (handle) { }

		public virtual NSTextField TextField { get; set; }

		public virtual NSImageView ImageView { get; set; }

		public virtual NSObject ObjectValue { get; set; }
	}

	public partial class NSTableRowView : NSView
	{
		public NSTableRowView () { }

		public NSTableRowView (CGRect frameRect) : base (frameRect) { }

		public NSTableRowView (NSCoder coder) : base (coder) { }

		public NSTableRowView (IntPtr handle) : base (handle) { }

		public virtual bool Selected { get; set; }

		public virtual NSColor BackgroundColor { get; set; }
	}

	public partial class NSTableView : NSControl
	{
		readonly List<NSTableColumn> columns = new List<NSTableColumn> ();
		readonly List<NSTableRowView> rows = new List<NSTableRowView> ();
		readonly SortedSet<nuint> selected = new SortedSet<nuint> (NSIndexSet.Order);
		bool loaded;

		public NSTableView () { }

		public NSTableView (CGRect frameRect) : base (frameRect) { }

		public NSTableView (NSCoder coder) : base (coder) { }

		public NSTableView (IntPtr handle) : base (handle) { }

		public virtual NSTableViewDataSource DataSource { get; set; }

		public virtual NSTableViewDelegate Delegate { get; set; }

		public virtual NSTableHeaderView HeaderView { get; set; } = new NSTableHeaderView ();

		public virtual bool AllowsMultipleSelection { get; set; }

		public virtual bool UsesAlternatingRowBackgroundColors { get; set; }

		public virtual CGSize IntercellSpacing { get; set; } = new CGSize (3, 2);

		public virtual nfloat RowHeight { get; set; } = 17;

		public virtual NSColor BackgroundColor { get; set; }

		public virtual NSSortDescriptor [] SortDescriptors { get; set; } = new NSSortDescriptor [0];

		public virtual Selector DoubleAction { get; set; }

		/// <summary>Raised when a row is double-clicked (PerformDoubleClick here).</summary>
		public event EventHandler DoubleClick;

		public event EventHandler SelectionDidChange;

		public virtual nint ClickedRow { get; set; } = -1;

		public virtual nint RowCount {
			get {
				if (!loaded)
					ReloadData ();
				return rows.Count;
			}
		}

		public virtual NSTableColumn [] TableColumns () => columns.ToArray ();

		public virtual void AddColumn (NSTableColumn tableColumn)
		{
			columns.Add (tableColumn);
			tableColumn.TableView = this;
		}

		public virtual void RemoveColumn (NSTableColumn tableColumn)
		{
			if (columns.Remove (tableColumn))
				tableColumn.TableView = null;
		}

		public virtual NSTableColumn FindTableColumn (NSString identifier) => columns.FirstOrDefault (c => c.Identifier == identifier?.ToString ());

		/// <summary>The number of rows: the data source's, or the bound controller's arranged objects.</summary>
		internal virtual int CountRows () => DataSource != null ? (int) DataSource.GetRowCount (this) : columns.FirstOrDefault (c => c.Values != null)?.Values.items.Count ?? 0;

		internal virtual NSTableRowView MakeRow (int row)
		{
			var rowView = Delegate?.GetRowView (this, row) ?? new NSTableRowView ();
			rowView.Frame = new CGRect (0, row * (RowHeight + IntercellSpacing.Height), Frame.Width, RowHeight);
			foreach (var column in columns.DefaultIfEmpty (null)) {
				var cell = Delegate?.GetViewForItem (this, column, row);
				var value = DataSource == null ? column?.Values?.items.ElementAtOrDefault (row) : cell == null ? DataSource.GetObjectValue (this, column, row) : null;
				if (cell == null && value != null)
					cell = MakeCellView (column?.Identifier);
				if (value != null && cell is NSTableCellView view) {
					view.ObjectValue = value is NSNull ? null : value;
					if (view.TextField != null)
						view.TextField.StringValue = view.ObjectValue?.ToString () ?? string.Empty;
				}
				if (cell != null)
					rowView.AddSubview (cell);
			}
			return rowView;
		}

		internal virtual void DidAdd (NSTableRowView rowView, int row) => Delegate?.DidAddRowView (this, rowView, row);

		internal virtual void DidRemove (NSTableRowView rowView, int row) => Delegate?.DidRemoveRowView (this, rowView, row);

		/// <summary>Asks for the rows again and makes their views; the selection keeps the rows that are still there.</summary>
		public virtual void ReloadData ()
		{
			loaded = true;
			for (int i = 0; i < rows.Count; i++) {
				rows [i].RemoveFromSuperview ();
				DidRemove (rows [i], i);
			}
			rows.Clear ();
			int count = CountRows ();
			for (int i = 0; i < count; i++) {
				var rowView = MakeRow (i);
				rowView.Selected = selected.Contains ((nuint) i);
				rows.Add (rowView);
				AddSubview (rowView);
				DidAdd (rowView, i);
			}
			if (selected.RemoveWhere (i => i >= (nuint) count) > 0)
				NotifySelectionChanged ();
		}

		readonly Dictionary<string, Func<NSView>> prototypes = new Dictionary<string, Func<NSView>> ();

		/// <summary>The prototype cell view that a nib holds for an identifier (stand-in: what makes it), which MakeView makes.</summary>
		public void RegisterPrototype (string identifier, Func<NSView> prototype) => prototypes [identifier] = prototype;

		/// <summary>A cell view as a nib's prototype gives it: the one given for the identifier, else a text field and an image view.</summary>
		public virtual NSView MakeView (string identifier, NSObject owner) => identifier != null && prototypes.TryGetValue (identifier, out var prototype) ? prototype () : MakeCellView (identifier);

		static NSTableCellView MakeCellView (string identifier)
		{
			var view = new NSTableCellView { Identifier = identifier };
			view.TextField = new NSTextField { Editable = false, Bordered = false };
			view.ImageView = new NSImageView ();
			view.AddSubview (view.ImageView);
			view.AddSubview (view.TextField);
			return view;
		}

		public virtual NSView GetView (nint column, nint row, bool makeIfNecessary)
		{
			if (row < 0 || row >= RowCount)
				return null;
			var cells = rows [(int) row].Subviews;
			return column >= 0 && column < cells.Length ? cells [column] : null;
		}

		public virtual NSTableRowView GetRowView (nint row, bool makeIfNecessary) => row >= 0 && row < RowCount ? rows [(int) row] : null;

		public virtual nint SelectedRow => selected.Count > 0 ? (nint) (long) selected.Min : -1;

		public virtual nint SelectedRowCount => selected.Count;

		public virtual NSIndexSet SelectedRows {
			get {
				var set = new NSMutableIndexSet ();
				foreach (var i in selected)
					set.Add (i);
				return set;
			}
		}

		[Export ("selectionIndexes")]
		NSIndexSet SelectionIndexes {
			get => SelectedRows;
			set => SetSelected (value ?? new NSIndexSet ());
		}

		internal virtual bool ShouldSelect (nint row) => Delegate?.ShouldSelectRow (this, row) ?? true;

		public virtual void SelectRow (nint row, bool byExtendingSelection)
		{
			if (row < 0 || row >= RowCount || !ShouldSelect (row))
				return;
			if (!byExtendingSelection || !AllowsMultipleSelection)
				selected.Clear ();
			selected.Add ((nuint) (long) row);
			NotifySelectionChanged ();
		}

		// The selection a binding sets (not the user's): the delegate is not asked.
		internal void SetSelected (IEnumerable<nuint> rows)
		{
			var set = new SortedSet<nuint> (rows, NSIndexSet.Order);
			if (set.SetEquals (selected))
				return;
			selected.Clear ();
			selected.UnionWith (set);
			NotifySelectionChanged ();
		}

		public virtual void DeselectRow (nint row)
		{
			if (row >= 0 && selected.Remove ((nuint) (long) row))
				NotifySelectionChanged ();
		}

		public virtual void DeselectAll (NSObject sender)
		{
			if (selected.Count == 0)
				return;
			selected.Clear ();
			NotifySelectionChanged ();
		}

		internal virtual void NotifySelectionChanged ()
		{
			for (int i = 0; i < rows.Count; i++)
				rows [i].Selected = selected.Contains ((nuint) i);
			var n = NSNotification.FromName ("NSTableViewSelectionDidChangeNotification", this);
			Delegate?.SelectionDidChange (n);
			SelectionDidChange?.Invoke (this, EventArgs.Empty);
			WillChangeValue ("selectionIndexes");
			DidChangeValue ("selectionIndexes");
		}

		/// <summary>A double-click on a row, as the user would make it: sets ClickedRow, then sends DoubleAction and DoubleClick.</summary>
		public virtual void PerformDoubleClick (nint row)
		{
			ClickedRow = row;
			DoubleClick?.Invoke (this, EventArgs.Empty);
			Actions.Perform (DoubleAction, Target, this);
		}

		public virtual void EditColumn (nint column, nint row, NSEvent theEvent, bool select)
		{
			if (select)
				SelectRow (row, false);
		}

		public virtual CGRect RectForRow (nint row) => new CGRect (0, row * (RowHeight + IntercellSpacing.Height), Frame.Width, RowHeight);

		// rowAtPoint: the row under a point of the view, -1 if none.
		public virtual nint GetRow (CGPoint point)
		{
			var pitch = RowHeight + IntercellSpacing.Height;
			if (point.Y < 0 || pitch <= 0)
				return -1;
			var row = (nint) (long) Math.Floor ((double) (point.Y / pitch));
			return row < RowCount ? row : -1;
		}

		// frameOfCellAtColumn:row: the columns side by side, each as wide as it is set.
		public virtual CGRect GetCellFrame (nint column, nint row)
		{
			var rowRect = RectForRow (row);
			nfloat x = 0;
			for (var i = 0; i < column && i < columns.Count; i++)
				x += columns [i].Width + IntercellSpacing.Width;
			var width = column >= 0 && column < columns.Count ? columns [(int) column].Width : 0;
			return new CGRect (x, rowRect.Y, width, rowRect.Height);
		}

		public virtual void ScrollRowToVisible (nint row) { }
	}

	public class NSTableViewDataSource : NSObject
	{
		public NSTableViewDataSource () { }

		public NSTableViewDataSource (IntPtr handle) : base (handle) { }

		public virtual nint GetRowCount (NSTableView tableView) => 0;

		public virtual NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
	}

	public class NSTableViewDelegate : NSObject
	{
		public NSTableViewDelegate () { }

		public NSTableViewDelegate (IntPtr handle) : base (handle) { }

		public virtual NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row) => null;

		public virtual NSTableRowView GetRowView (NSTableView tableView, nint row) => null;

		public virtual bool ShouldSelectRow (NSTableView tableView, nint row) => true;

		public virtual void SelectionDidChange (NSNotification notification) { }

		public virtual void DidAddRowView (NSTableView tableView, NSTableRowView rowView, nint row) { }

		public virtual void DidRemoveRowView (NSTableView tableView, NSTableRowView rowView, nint row) { }

		public virtual nfloat GetRowHeight (NSTableView tableView, nint row) => tableView.RowHeight;
	}

	public partial class NSOutlineView : NSTableView
	{
		readonly List<NSObject> visible = new List<NSObject> ();
		readonly HashSet<NSObject> expanded = new HashSet<NSObject> ();
		readonly Dictionary<NSObject, NSObject> parents = new Dictionary<NSObject, NSObject> ();
		readonly Dictionary<NSObject, int> levels = new Dictionary<NSObject, int> ();

		public NSOutlineView () { }

		public NSOutlineView (CGRect frameRect) : base (frameRect) { }

		public NSOutlineView (NSCoder coder) : base (coder) { }

		public NSOutlineView (IntPtr handle) : base (handle) { }

		public new virtual NSOutlineViewDataSource DataSource { get; set; }

		public new virtual NSOutlineViewDelegate Delegate { get; set; }

		nint ChildCount (NSObject item) => DataSource?.GetChildrenCount (this, item) ?? BoundChildren (item).Length;

		NSObject Child (nint index, NSObject item) => DataSource != null ? DataSource.GetChild (this, index, item) : BoundChildren (item) [index];

		bool Expandable (NSObject item) => ChildCount (item) > 0 || (DataSource?.ItemExpandable (this, item) ?? false);

		void AddVisible (NSObject parent, int level)
		{
			var count = ChildCount (parent);
			for (nint i = 0; i < count; i++) {
				var child = Child (i, parent);
				if (child == null)
					continue;
				visible.Add (child);
				parents [child] = parent;
				levels [child] = level;
				if (expanded.Contains (child))
					AddVisible (child, level + 1);
			}
		}

		internal override int CountRows ()
		{
			visible.Clear ();
			parents.Clear ();
			levels.Clear ();
			AddVisible (null, 0);
			expanded.IntersectWith (visible);
			return visible.Count;
		}

		internal override NSTableRowView MakeRow (int row)
		{
			var item = visible [row];
			var rowView = Delegate?.RowViewForItem (this, item) ?? new NSTableRowView ();
			rowView.Frame = new CGRect (0, row * (RowHeight + IntercellSpacing.Height), Frame.Width, RowHeight);
			foreach (var column in TableColumns ().DefaultIfEmpty (null)) {
				var cell = Delegate?.GetView (this, column, item);
				if (content != null && cell is NSTableCellView bound)
					bound.ObjectValue = item;
				if (cell == null && DataSource != null) {
					var value = DataSource.GetObjectValue (this, column, item);
					if (value != null) {
						var made = (NSTableCellView) MakeView (column?.Identifier, this);
						made.ObjectValue = value;
						made.TextField.StringValue = value.ToString ();
						cell = made;
					}
				}
				if (cell != null)
					rowView.AddSubview (cell);
			}
			return rowView;
		}

		internal override void DidAdd (NSTableRowView rowView, int row) => Delegate?.DidAddRowView (this, rowView, row);

		internal override void DidRemove (NSTableRowView rowView, int row) => Delegate?.DidRemoveRowView (this, rowView, row);

		internal override bool ShouldSelect (nint row) => Delegate?.ShouldSelectItem (this, ItemAtRow (row)) ?? true;

		internal override void NotifySelectionChanged ()
		{
			var n = NSNotification.FromName ("NSOutlineViewSelectionDidChangeNotification", this);
			Delegate?.SelectionDidChange (n);
			base.NotifySelectionChanged ();
			WillChangeValue ("selectionIndexPaths");
			DidChangeValue ("selectionIndexPaths");
		}

		public virtual NSObject ItemAtRow (nint row) => row >= 0 && row < RowCount ? visible [(int) row] : null;

		public virtual nint RowForItem (NSObject item)
		{
			var _ = RowCount;
			return item == null ? -1 : visible.IndexOf (item);
		}

		public virtual NSObject GetParent (NSObject item) => item != null && parents.TryGetValue (item, out var p) ? p : null;

		public virtual bool IsItemExpanded (NSObject item) => item != null && expanded.Contains (item);

		public virtual void ExpandItem (NSObject item) => ExpandItem (item, false);

		/// <summary>Expands an item (asking the delegate's ShouldExpandItem) and reloads the rows; the selected items stay
		/// selected on the rows they move to.</summary>
		public virtual void ExpandItem (NSObject item, bool expandChildren)
		{
			var _ = RowCount;
			if (item == null) {
				if (expandChildren)
					foreach (var top in visible.Where (v => GetParent (v) == null).ToList ())
						ExpandItem (top, true);
				return;
			}
			if (!Expandable (item) || !(Delegate?.ShouldExpandItem (this, item) ?? true))
				return;
			var selectedItems = SelectedRows.ToArray ().Select (i => ItemAtRow ((nint) (long) i)).ToList ();
			expanded.Add (item);
			ReloadData ();
			SetSelected (selectedItems.Select (i => (nuint) (long) RowForItem (i)));
			if (expandChildren)
				foreach (var child in visible.Where (v => GetParent (v) == item).ToList ())
					ExpandItem (child, true);
		}

		/// <summary>AppKit puts its field editor in the cell: here an editable field in the row, holding the value that the
		/// column's value binding gives the row's object; its action (Return) ends the editing and sets the text typed there.</summary>
		public override void EditColumn (nint column, nint row, NSEvent theEvent, bool select)
		{
			base.EditColumn (column, row, theEvent, select);
			var tableColumn = TableColumns ().ElementAtOrDefault ((int) column);
			var bound = tableColumn == null || !tableColumn.Editable ? null : BindingSupport.Info (tableColumn, "value");
			var item = (ItemAtRow (row) as NSTreeNode)?.RepresentedObject;
			if (bound == null || item == null)
				return;
			var keyPath = new NSString (bound.Item2.Substring (bound.Item2.IndexOf ('.') + 1));
			var field = new NSTextField { StringValue = item.ValueForKeyPath (keyPath)?.ToString () ?? string.Empty };
			field.Activated += (sender, e) => {
				field.RemoveFromSuperview ();
				item.SetValueForKeyPath (new NSString (field.StringValue), keyPath);
			};
			GetRowView (row, false).AddSubview (field);
		}

		public virtual void CollapseItem (NSObject item) => CollapseItem (item, false);

		public virtual void CollapseItem (NSObject item, bool collapseChildren)
		{
			if (item == null || !expanded.Remove (item))
				return;
			ReloadData ();
		}
	}

	public class NSOutlineViewDataSource : NSObject
	{
		public NSOutlineViewDataSource () { }

		public NSOutlineViewDataSource (IntPtr handle) : base (handle) { }

		public virtual nint GetChildrenCount (NSOutlineView outlineView, NSObject item) => 0;

		public virtual NSObject GetChild (NSOutlineView outlineView, nint childIndex, NSObject item) => null;

		public virtual bool ItemExpandable (NSOutlineView outlineView, NSObject item) => false;

		public virtual NSObject GetObjectValue (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;

		public virtual bool OutlineViewwriteItemstoPasteboard (NSOutlineView outlineView, NSArray items, NSPasteboard pboard) => false;

		public virtual NSDragOperation ValidateDrop (NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index) => NSDragOperation.None;

		public virtual bool AcceptDrop (NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index) => false;
	}

	public class NSOutlineViewDelegate : NSObject
	{
		public NSOutlineViewDelegate () { }

		public NSOutlineViewDelegate (IntPtr handle) : base (handle) { }

		public virtual NSView GetView (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;

		public virtual NSCell GetCell (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;

		public virtual NSTableRowView RowViewForItem (NSOutlineView outlineView, NSObject item) => null;

		public virtual bool ShouldExpandItem (NSOutlineView outlineView, NSObject item) => true;

		public virtual bool ShouldSelectItem (NSOutlineView outlineView, NSObject item) => true;

		public virtual bool ShouldShowOutlineCell (NSOutlineView outlineView, NSObject item) => true;

		public virtual void SelectionDidChange (NSNotification notification) { }

		public virtual void DidAddRowView (NSOutlineView outlineView, NSTableRowView rowView, nint row) { }

		public virtual void DidRemoveRowView (NSOutlineView outlineView, NSTableRowView rowView, nint row) { }
	}

	/// <summary>What a drop brings: the pasteboard it is on and the operations its source allows.</summary>
	public interface INSDraggingInfo
	{
		NSPasteboard DraggingPasteboard { get; }

		NSDragOperation DraggingSourceOperationMask { get; }

		NSObject DraggingSource { get; }
	}

	public class NSDraggingInfo : NSObject, INSDraggingInfo
	{
		public NSDraggingInfo () { }

		public NSDraggingInfo (NSPasteboard pasteboard, NSDragOperation operations, NSObject source)
		{
			DraggingPasteboard = pasteboard;
			DraggingSourceOperationMask = operations;
			DraggingSource = source;
		}

		public virtual NSPasteboard DraggingPasteboard { get; } = new NSPasteboard ();

		public virtual NSDragOperation DraggingSourceOperationMask { get; }

		public virtual NSObject DraggingSource { get; }
	}
}
