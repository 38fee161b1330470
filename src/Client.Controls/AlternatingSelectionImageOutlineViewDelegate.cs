using AppKit;
using Daldevel;
using Daldevel.RemoteDesktopManager;
using Foundation;

namespace Client.Controls
{
	public class AlternatingSelectionImageOutlineViewDelegate : NSOutlineViewDelegate
	{
		public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			var node = GetNode(item);
			if (node == null)
			{
				return null;
			}

			var selected = outlineView != null && outlineView.SelectedRow >= 0 && outlineView.RowForItem(item) == outlineView.SelectedRow;
			var image = selected && node.SelectedImage != null ? node.SelectedImage : node.Image;

			return new NSTableCellView
			{
				TextField = new NSTextField { StringValue = node.Text ?? string.Empty, Editable = false, Bordered = false, DrawsBackground = false },
				ImageView = new NSImageView { Image = image?.ToNSImage() },
				ObjectValue = node,
			};
		}

		public override bool ShouldShowOutlineCell(NSOutlineView outlineView, NSObject item)
		{
			var node = GetNode(item);
			return node != null && node.Children.Count > 0;
		}

		private static TreeNode GetNode(NSObject item)
		{
			return (item as NSTreeNode)?.RepresentedObject as TreeNode ?? item as TreeNode;
		}
	}
}
