// Stands in for the macOS framework (AppKit): the content binding of an outline view (a nib binds it to a tree
// controller's arrangedObjects): with no data source, its items are the tree controller's nodes (NSTreeNode).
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

		NSTreeNode [] BoundChildren (NSObject item) => (item as NSTreeNode ?? (item == null ? content : null))?.ChildNodes ?? new NSTreeNode [0];
	}
}
