using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class NoMachineSettingsViewController
	{
		/// <summary>The nib's profile field with Browse.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var profile = new NSTextField { PlaceholderString = UIResources.lblProfile };
			profile.Bind("value", this, "configurationModel.Profile", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(profile);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this });
		}
	}
}
