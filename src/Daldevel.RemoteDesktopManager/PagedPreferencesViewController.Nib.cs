using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class PagedPreferencesViewController
	{
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			tcPreferencesTabs.ChildrenKeyPath = "ChildNodes";
			tcPreferencesTabs.LeafKeyPath = "IsLeaf";
			tcPreferencesTabs.Bind("content", this, "preferencesTabsModel.ContentArray", ObjectHelper.NSDictionaryEmpty);
			ovPreferencesTabs.Bind("content", tcPreferencesTabs, "arrangedObjects", ObjectHelper.NSDictionaryEmpty);
			ovPreferencesTabs.Bind("selectionIndexPaths", tcPreferencesTabs, "selectionIndexPaths", ObjectHelper.NSDictionaryEmpty);
			ovPreferencesTabs.RegisterPrototype("TextField", () => new PageCellView());
			tvPreferencesTabs.Bind("selectedIndex", this, "currentTabIndex", ObjectHelper.NSDictionaryEmpty);
		}

		// A row's cell of the side bar: the page's name.
		private sealed class PageCellView : NSTableCellView
		{
			public PageCellView()
			{
				TextField = new NSTextField { Editable = false, Bordered = false };
				AddSubview(TextField);
			}

			public override NSObject ObjectValue
			{
				get => base.ObjectValue;
				set
				{
					base.ObjectValue = value;
					TextField.Bind("value", value, "Text", ObjectHelper.NSDictionaryEmpty);
				}
			}
		}
	}
}
