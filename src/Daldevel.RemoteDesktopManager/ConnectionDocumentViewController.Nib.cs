using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ConnectionDocumentViewController
	{
		/// <summary>The nib's name field, the folder's Browse, and the popup of the display modes with the monitor field (enabled as the mode allows) and the unsupported mode's note.</summary>
		public override void LoadView()
		{
			base.LoadView();

			txtName.PlaceholderString = UIResources.lblName;
			txtName.Bind("value", ConnectionModel, "Name", ObjectHelper.NSDictionaryEmpty);
			foreach (var control in DisplayModeControls())
			{
				View.AddSubview(control);
			}

			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowserClick:"), Target = this });
		}
	}
}
