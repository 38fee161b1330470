using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedFileExplorerViewController
	{
		private static readonly (string Title, string Action, string EnabledKey)[] NibButtons =
		{
			(UIResources.butBack, "butBackClick:", "canGoBack"), (UIResources.butForward, "butForwardClick:", "canGoForward"), (UIResources.butInformation, "butInfoClick:", null),
		};

		private static readonly (string Title, string Action, string FilesEnabledKey, string FoldersEnabledKey)[] NibMenuItems =
		{
			(UIResources.mnuOpenInFinder, "OpenInFinder", null, "clickedRowIsRoot"), (UIResources.mnuGetInfo, "GetInfo", null, "clickedRowIsRoot"), (UIResources.lblRename, "Rename", "hasSelection", "clickedRowIsRoot"),
			(UIResources.mnuMoveToTrash, "MoveToTrash", "hasSelection", "clickedRowIsRoot"), (UIResources.mnuCopy, "Copy", "hasSelection", "clickedRowIsRoot"), (UIResources.mnuPaste, "Paste", "canPaste", "canPaste"),
			(UIResources.mnuMove, "Move", "canPaste", "canPaste"), (UIResources.mnuNewFolder, "NewFolder", null, "hasClickedRow"), (UIResources.mnuRefresh, "Refresh", null, "hasClickedRow"),
		};

		/// <summary>
		/// The nib's tree of the folders (the tree controller's folders, its selection the folder shown), the grid of the files
		/// of the folder shown (its selection the files the menu acts on), the path field offering the user's folders, Back,
		/// Forward and Information, and the menus of the files and of the folders, whose items are enabled as the file or
		/// folder clicked allows.
		/// </summary>
		public override void LoadView()
		{
			tcFolders = new NSTreeController { ChildrenKeyPath = "folders", LeafKeyPath = "isLeaf" };
			ovFolders = new RDMOutlineView();
			var name = new NSTableColumn("RealName");
			ovFolders.AddColumn(name);
			name.Bind((NSString)"value", tcFolders, "arrangedObjects.RealName", null);
			ovFolders.Bind((NSString)"content", tcFolders, "arrangedObjects", null);
			ovFolders.Bind((NSString)"selectionIndexPaths", tcFolders, "selectionIndexPaths", null);
			tcFolders.Bind((NSString)"selectionIndexPaths", this, "selectedFolders", null);

			base.LoadView();
			View.AddSubview(ovFolders);
			acFiles.Bind("content", this, "currentNode.allChildren", ObjectHelper.NSDictionaryEmpty);
			cvFiles.Bind("content", acFiles, "arrangedObjects", ObjectHelper.NSDictionaryEmpty);
			cvFiles.Bind("selectionIndexes", acFiles, "selectionIndexes", ObjectHelper.NSDictionaryEmpty);
			var path = new NSComboBox { PlaceholderString = UIResources.lblPath };
			path.Bind("value", this, "treePath", ObjectHelper.NSDictionaryEmpty);
			path.Bind("content", this, "availableTreePaths", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(path);
			foreach (var item in NibButtons)
			{
				var button = new NSButton { Title = item.Title, Action = new Selector(item.Action), Target = this };
				if (item.EnabledKey != null)
				{
					button.Bind("enabled", this, item.EnabledKey, ObjectHelper.NSDictionaryEmpty);
				}

				View.AddSubview(button);
			}

			cvFiles.Menu = cvFilesMenu;
			ovFolders.Menu = ovFoldersMenu;
			var notRoot = NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption);
			foreach (var item in NibMenuItems)
			{
				var file = new NSMenuItem(item.Title, new Selector("mnuCollectionView" + item.Action + "Click:"), string.Empty) { Target = this };
				if (item.FilesEnabledKey != null)
				{
					file.Bind("enabled", this, item.FilesEnabledKey, ObjectHelper.NSDictionaryEmpty);
				}

				var folder = new NSMenuItem(item.Title, new Selector("mnuTreeView" + item.Action + "Click:"), string.Empty) { Target = this };
				folder.Bind("enabled", this, item.FoldersEnabledKey, item.FoldersEnabledKey == "clickedRowIsRoot" ? notRoot : ObjectHelper.NSDictionaryEmpty);
				cvFilesMenu.AddItem(file);
				ovFoldersMenu.AddItem(folder);
			}
		}
	}
}
