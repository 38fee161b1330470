using AppKit;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class TrayiconManager
	{
		/// <summary>
		/// Adds the items of the folder path (and of the folders above it) that the menu does not have yet.
		/// </summary>
		private static void AppendGroup(string groupName, NSMenu menu)
		{
			if (string.IsNullOrEmpty(groupName) || connectionGroupDictionary == null)
			{
				return;
			}

			var parentMenu = menu;
			var path = string.Empty;
			foreach (var part in groupName.Split('\\'))
			{
				if (string.IsNullOrEmpty(part))
				{
					continue;
				}

				path = string.IsNullOrEmpty(path) ? part : path + "\\" + part;

				var groupItem = connectionGroupDictionary[path] as MenuItem;
				if (groupItem == null)
				{
					groupItem = new MenuItem(NormalizeText(part));
					groupItem.Object = path;
					groupItem.Activated += menuItemGroup_Action;

					var submenu = new NSMenu();
					submenu.Delegate = new SubMenuDelegate(groupItem, LoopGroup);
					submenu.AddItem(NewMenuItemDummyNode());
					groupItem.Submenu = submenu;

					parentMenu.AddItem(groupItem);
					connectionGroupDictionary[path] = groupItem;
				}

				parentMenu = groupItem.Submenu;
			}
		}
	}
}
