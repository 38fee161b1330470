using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedInventoryReportViewController
	{
		private static readonly (string Title, string Action, string EnabledKey)[] NibButtons =
		{
			(UIResources.lblPrint, "butPrintClick:", null), (UIResources.butRefresh, "butRefreshClick:", null), (UIResources.butSave, "butSaveClick:", null),
			(UIResources.butSaveToEntry, "butSaveToConnectionClick:", "canSaveToConnection"), (UIResources.butExpandAll, "mnuExpandAllClick:", null),
			(UIResources.butCollapseAll, "mnuCollapseAllClick:", null), (UIResources.butCompare, "mnuCompareClick:", "canCompare"),
			(UIResources.butLoadInventory, "mnuLoadInventoryClick:", null), (UIResources.butSaveInventory, "mnuSaveInventoryClick:", null),
		};

		/// <summary>The nib's title of the host, its buttons and menu items, the report's tree of sections, the table of the inventories saved, the tabs bound to the one shown, and the overlay shown while the inventory is gathered.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var host = NSTextField.CreateLabel(string.Empty);
			host.Bind("value", this, "host", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(host);
			foreach (var item in NibButtons)
			{
				var button = new NSButton { Title = item.Title, Action = new Selector(item.Action), Target = this };
				if (item.EnabledKey != null)
				{
					button.Bind("enabled", this, item.EnabledKey, ObjectHelper.NSDictionaryEmpty);
				}

				View.AddSubview(button);
			}

			tcReport.ChildrenKeyPath = "Children";
			tcReport.LeafKeyPath = "IsLeaf";
			tcReport.Bind("content", this, "reportTree.Children", ObjectHelper.NSDictionaryEmpty);
			var section = new NSTableColumn("Text");
			ovReport.AddColumn(section);
			section.Bind("value", tcReport, "arrangedObjects.Text", ObjectHelper.NSDictionaryEmpty);
			ovReport.Bind("content", tcReport, "arrangedObjects", ObjectHelper.NSDictionaryEmpty);
			var history = new NSTableView { AllowsMultipleSelection = true };
			var date = new NSTableColumn("CreationDateTime");
			history.AddColumn(date);
			date.Bind("value", acHistory, "arrangedObjects.CreationDateTime", ObjectHelper.NSDictionaryEmpty);
			history.Bind("content", acHistory, "arrangedObjects", ObjectHelper.NSDictionaryEmpty);
			history.Bind("selectionIndexes", acHistory, "selectionIndexes", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(history);
			tabControls.Bind("selectedIndex", this, "selectedTab", ObjectHelper.NSDictionaryEmpty);
			loLoadingOverlay.Bind("hidden", this, "generating", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
		}
	}
}
