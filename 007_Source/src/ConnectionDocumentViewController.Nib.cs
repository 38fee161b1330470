using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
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
			var displayModes = NibPopups.Popup(this, "availableDisplayModes", ConnectionModel, "DisplayModeValue");
			var monitor = new NSTextField { PlaceholderString = UIResources.gbMonitors };
			monitor.Bind("value", ConnectionModel, "DisplayMonitor", ObjectHelper.NSDictionaryEmpty);
			monitor.Bind("enabled", this, "displayMonitorEnabled", ObjectHelper.NSDictionaryEmpty);
			var unsupported = new NSTextField { StringValue = UIResources.lblUnsupportedDisplayMode, Editable = false };
			unsupported.Bind("hidden", this, "unsupportedDisplayMode", new NSDictionary(AppkitConstants.NSValueTransformerNameBindingOption, AppkitConstants.NSNegateBooleanTransformerName));
			View.AddSubview(displayModes);
			View.AddSubview(monitor);
			View.AddSubview(unsupported);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowserClick:"), Target = this });
		}
	}
}
