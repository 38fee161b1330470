using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public partial class FtpConnectionSettingsViewController
	{
		/// <summary>The nib's popup of the kinds of file transfer, bound to the entry's sub mode.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var subModes = new NSPopUpButton();
			subModes.Bind("content", this, "availableSubModes", ObjectHelper.NSDictionaryEmpty);
			subModes.Bind("selectedIndex", ConnectionModel, "SubMode", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(subModes);
		}
	}
}
