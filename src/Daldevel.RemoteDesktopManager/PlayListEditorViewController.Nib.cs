using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class PlayListEditorViewController
	{
		/// <summary>The name and wait time fields, bound to the play list, and the buttons of the entries' tree.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var field in new (string Key, string Placeholder)[] { ("model.name", UIResources.lblName), ("model.waitTime", UIResources.lblWaitTime) })
			{
				var textField = new NSTextField { PlaceholderString = field.Placeholder };
				textField.Bind("value", this, field.Key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
			}

			foreach (var button in new (string Action, string Title)[] { ("butSelectAll_Click:", UIResources.butSelectAll), ("butUnselectAll_Click:", UIResources.butUnselectAll), ("butExpandAll_Click:", UIResources.butExpandAll), ("butCollapseAll_Click:", UIResources.butCollapseAll), ("butOrder_Click:", UIResources.butOrder) })
			{
				View.AddSubview(new NSButton { Title = button.Title, Action = new Selector(button.Action), Target = this });
			}
		}
	}
}
