using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class GeneralDocumentSettingsViewController
	{
		/// <summary>The nib's storage radios (stored in the data source, when it can be; local file; URL), each enabling its file name field, and Browse for the local file.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var (field, title, action, key) in new[] { (txtFileNameEmbedded, UIResources.lblEmbedded, "rbStoreInDatabaseClick:", "isStoredInDatabase"), (txtFileNameLocalShortcut, UIResources.lblLocalFile, "rbLocalShortcutClick:", "isLocalShortcut"), (txtUrl, UIResources.lblUrl, "rbUrlClick:", "isUrl") })
			{
				field.PlaceholderString = title;
				field.Bind("enabled", this, key, ObjectHelper.NSDictionaryEmpty);
				var radio = new NSButton { Title = title, Action = new Selector(action), Target = this };
				radio.SetButtonType(NSButtonType.Radio);
				radio.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				if (field == txtFileNameEmbedded)
				{
					radio.Bind("enabled", this, "canStoreInDatabase", ObjectHelper.NSDictionaryEmpty);
				}
				View.AddSubview(radio);
			}
			var browse = new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this };
			browse.Bind("enabled", this, "isLocalShortcut", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(browse);
		}
	}
}
