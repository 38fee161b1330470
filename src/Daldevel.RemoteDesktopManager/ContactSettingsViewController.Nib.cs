using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ContactSettingsViewController
	{
		/// <summary>The nib's folder field with Browse, enabled where the entry may move.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var folder = new NSTextField { PlaceholderString = UIResources.gbFolder };
			folder.Bind("value", ConnectionModel, "Group", ObjectHelper.NSDictionaryEmpty);
			folder.Bind("enabled", this, "isGroupEnabled", ObjectHelper.NSDictionaryEmpty);
			var browse = new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowse_Click:"), Target = this };
			browse.Bind("enabled", this, "isGroupEnabled", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(folder);
			View.AddSubview(browse);
		}
	}
}
