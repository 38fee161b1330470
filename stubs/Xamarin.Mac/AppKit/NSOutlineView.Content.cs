// Stands in for the macOS framework (AppKit): the content binding of an outline view (a nib binds it to a tree
// controller's arrangedObjects): with no data source, its items are the tree controller's nodes (NSTreeNode); its
// selectionIndexPaths (a nib binds it to the tree controller's): the index paths of the selected rows' nodes. A cell
// view of a row has the row's node as its object value.
using System.Linq;
using Foundation;

namespace AppKit
{
	public partial class NSOutlineView
	{
		NSTreeNode content;

		[Export ("content")]
		NSObject Content {
			get => content;
			set {
				content = value as NSTreeNode;
				ReloadData ();
			}
		}

		[Export ("selectionIndexPaths")]
		NSArray SelectionIndexPaths {
			get => NSArray.FromNSObjects (SelectedRows.ToArray ().Select (i => (ItemAtRow ((nint) (long) i) as NSTreeNode)?.IndexPath).Where (p => p != null).ToArray ());
			set => SetSelected ((value?.ToArray () ?? new NSObject [0]).OfType<NSIndexPath> ()
				.Select (p => RowForItem (content?.DescendantNode (p))).Where (r => r >= 0).Select (r => (nuint) (long) r));
		}

		NSTreeNode [] BoundChildren (NSObject item) => (item as NSTreeNode ?? (item == null ? content : null))?.ChildNodes ?? new NSTreeNode [0];
	}
}
