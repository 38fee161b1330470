using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SoftwareDataEntrySettingsController
	{
		/// <summary>The nib's serials field and its Copy button.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var serials = new NSTextField { PlaceholderString = UIResources.lblSerial };
			serials.Bind("value", ConnectionModel.DataEntry, "SoftwareSerials", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(serials);
			View.AddSubview(new NSButton { Title = UIResources.butCopy, Action = new Selector("butCopyClick:"), Target = this });
		}
	}
}
