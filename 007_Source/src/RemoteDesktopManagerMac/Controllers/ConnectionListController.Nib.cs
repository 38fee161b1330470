// ConnectionListViewController: what its nib gives: the rows the tree controller lists (the model's list, grouped by
// folder or not as the model makes it: the tree controller binds grouped.arrangedObjects or ungrouped.arrangedObjects),
// folders' rows holding their entries' rows, and the outline showing the tree controller's nodes, its selected rows
// being the tree controller's selection (which the menus act on).
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ConnectionListViewController
	{
		[Export("grouped")]
		List Grouped => viewModel.List;

		[Export("ungrouped")]
		List Ungrouped => viewModel.List;

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			tcItems.ChildrenKeyPath = "children";
			tcItems.LeafKeyPath = "isLeaf";
			// No selection of its own: avoiding an empty one, it would select its first node (a folder, which the outline's
			// delegate never lets the user select and whose row is no entry: the selected entries would hold a null).
			tcItems.AvoidsEmptySelection = false;
			ovItems.Bind("content", tcItems, "arrangedObjects", ObjectHelper.NSDictionaryEmpty);
			ovItems.Bind("selectionIndexPaths", tcItems, "selectionIndexPaths", ObjectHelper.NSDictionaryEmpty);
			// The selected entry (ConnectionModel, which the main window's dashboard shows) changes with the selection.
			observer.StartObserving(tcItems, "selectionIndexPaths", NSKeyValueObservingOptions.New, (keyPath, item, change) =>
			{
				WillChangeValue("ConnectionModel");
				DidChangeValue("ConnectionModel");
			});
		}
	}
}
