using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class AppleRemoteDesktopSettingsTabViewController
	{
		/// <summary>The nib's authentication popup, the radios of the display request and the display field, shown for a custom display.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var authentication = NibPopups.Popup(this, "AvailableVNCAuthentificationType", ConnectionModel.VNC, "VNCAuthentificationTypeValue");
			View.AddSubview(authentication);
			foreach (var (title, key) in new[] { (UIResources.lblAskToShareDisplay, "askToShareDisplay"), (UIResources.lblShareDisplay, "shareDisplay"), (UIResources.lblVirtualDisplay, "virtualDisplay") })
			{
				var radio = new NSButton { Title = title };
				radio.SetButtonType(NSButtonType.Radio);
				radio.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(radio);
			}

			var display = new NSTextField { PlaceholderString = UIResources.lblDisplay };
			display.Bind("value", this, "displayValue", ObjectHelper.NSDictionaryEmpty);
			display.Bind("hidden", this, "customDisplayVisible", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
			View.AddSubview(display);
		}
	}
}
