using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ConnectionDocumentViewController
	{
		/// <summary>The nib's name field, the folder's Browse, and the popup of the display modes.</summary>
		public override void LoadView()
		{
			base.LoadView();

			txtName.PlaceholderString = UIResources.lblName;
			txtName.Bind("value", ConnectionModel, "Name", ObjectHelper.NSDictionaryEmpty);
			var displayModes = new NSPopUpButton();
			displayModes.Bind("content", this, "availableDisplayModes", ObjectHelper.NSDictionaryEmpty);
			displayModes.Bind("contentValues", this, "availableDisplayModes.Text", ObjectHelper.NSDictionaryEmpty);
			displayModes.Bind("selectedObject", ConnectionModel, "DisplayModeValue", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(displayModes);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowserClick:"), Target = this });
		}
	}
}
