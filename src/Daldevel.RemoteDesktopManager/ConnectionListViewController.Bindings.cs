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
			ovItems.AllowsMultipleSelection = true;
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
