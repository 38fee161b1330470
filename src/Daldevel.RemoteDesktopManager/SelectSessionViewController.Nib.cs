using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SelectSessionViewController
	{
		/// <summary>The nib's tree of the folders and entries, and their cells: an entry's with its box (at the top level too,
		/// where the entries stand beside the folders).</summary>
		public override void LoadView()
		{
			base.LoadView();

			tcConnections.ChildrenKeyPath = "Children";
			tcConnections.LeafKeyPath = "IsLeaf";
			tcConnections.Bind("content", this, "arrangedObjects.Children", ObjectHelper.NSDictionaryEmpty);
			ovConnections.Bind("content", tcConnections, "arrangedObjects", ObjectHelper.NSDictionaryEmpty);
			ovConnections.RegisterPrototype("Column1", () => new EntryCellView());
			ovConnections.RegisterPrototype("Column2", () => new EntryCellView());
		}

		// A row's cell: its image, its name, and for an entry its box, ticked when the entry is chosen.
		private sealed class EntryCellView : NSTableCellView
		{
			private readonly NSButton box = new NSButton();

			public EntryCellView()
			{
				ImageView = new NSImageView();
				TextField = new NSTextField { Editable = false, Bordered = false };
				box.SetButtonType(NSButtonType.Switch);
				AddSubview(ImageView);
				AddSubview(TextField);
				AddSubview(box);
			}

			public override NSObject ObjectValue
			{
				get => base.ObjectValue;
				set
				{
					base.ObjectValue = value;
					var node = ((NSTreeNode)value).RepresentedObject;
					box.Hidden = !((node as TreeListNode)?.Tag is Connection);
					box.Bind("value", node, "Selected", ObjectHelper.NSDictionaryEmpty);
				}
			}
		}
	}
}
