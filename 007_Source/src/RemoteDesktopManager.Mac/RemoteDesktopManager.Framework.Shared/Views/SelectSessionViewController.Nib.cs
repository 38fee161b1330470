using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SelectSessionViewController
	{
		/// <summary>The nib's tree of the folders and entries, its folder cells and its entry cells with their boxes.</summary>
		public override void LoadView()
		{
			base.LoadView();

			tcConnections.ChildrenKeyPath = "Children";
			tcConnections.LeafKeyPath = "IsLeaf";
			tcConnections.Bind("content", this, "arrangedObjects.Children", ObjectHelper.NSDictionaryEmpty);
			ovConnections.Bind("content", tcConnections, "arrangedObjects", ObjectHelper.NSDictionaryEmpty);
			ovConnections.RegisterPrototype("Column2", () => new EntryCellView());
		}

		// An entry's cell: its image, its name, and its box, ticked when the entry is chosen.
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
					box.Bind("value", ((NSTreeNode)value).RepresentedObject, "Selected", ObjectHelper.NSDictionaryEmpty);
				}
			}
		}
	}
}
