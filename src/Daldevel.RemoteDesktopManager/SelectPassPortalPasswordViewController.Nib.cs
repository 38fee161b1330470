using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SelectPassPortalPasswordViewController
	{
		/// <summary>The nib's tree of the clients and their folders (Refresh in its menu), the table of their passwords and its filter.</summary>
		public override void LoadView()
		{
			tcClients = new NSTreeController { ChildrenKeyPath = "children", LeafKeyPath = "leaf" };
			base.LoadView();

			var name = new NSTableColumn("name");
			ovClients.AddColumn(name);
			name.Bind((NSString)"value", tcClients, "arrangedObjects.name", null);
			ovClients.Bind((NSString)"content", tcClients, "arrangedObjects", null);
			ovClients.Bind((NSString)"selectionIndexPaths", tcClients, "selectionIndexPaths", null);
			ovClients.Menu = new NSMenu();
			ovClients.Menu.AddItem(new NSMenuItem(UIResources.mnuRefresh, new Selector("mnuRefreshClick:"), string.Empty) { Target = this });
			foreach (var key in new[] { "itemDescription", "type", "username" })
			{
				var column = new NSTableColumn(key);
				tvPasswords.AddColumn(column);
				column.Bind((NSString)"value", acPasswords, "arrangedObjects." + key, null);
			}
			tvPasswords.Bind((NSString)"content", acPasswords, "arrangedObjects", null);
			tvPasswords.Bind((NSString)"selectionIndexes", acPasswords, "selectionIndexes", null);
			var filter = new NSSearchField { PlaceholderString = UIResources.lblFilter };
			filter.Bind("value", this, "filter", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(filter);
		}
	}
}
