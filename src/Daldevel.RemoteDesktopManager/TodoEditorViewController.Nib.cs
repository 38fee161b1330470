using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class TodoEditorViewController
	{
		/// <summary>The nib's entry and creation date, the name, description and priority fields, the Due date box, and the due date picker it enables.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var field in new[] { (new NSTextField { Editable = false }, "entry"), (new NSTextField { Editable = false }, "creationDate"), (new NSTextField { PlaceholderString = UIResources.lblName }, "name"), (new NSTextField { PlaceholderString = UIResources.lblDescription }, "description"), (new NSTextField { PlaceholderString = UIResources.lblPriority }, "priority") })
			{
				field.Item1.Bind("value", this, field.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field.Item1);
			}

			var dueDate = new NSButton { Title = UIResources.lblDueDate };
			dueDate.SetButtonType(NSButtonType.Switch);
			dueDate.Bind("value", this, "dueDateChecked", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(dueDate);
			var dueDatePicker = new NSDatePicker();
			dueDatePicker.Bind("value", this, "dueDate", ObjectHelper.NSDictionaryEmpty);
			dueDatePicker.Bind("enabled", this, "dueDateChecked", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(dueDatePicker);
		}
	}
}
