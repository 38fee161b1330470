using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedNativeTftpViewController
	{
		/// <summary>The remote file and local folder fields, and the Download button.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var field in new (string Key, string Placeholder)[] { ("remoteFile", UIResources.lblRemoteFile), ("localFolder", UIResources.lblLocalFolder) })
			{
				var textField = new NSTextField { PlaceholderString = field.Placeholder };
				textField.Bind("value", this, field.Key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
			}

			View.AddSubview(new NSButton { Title = UIResources.butDownload, Action = new Selector("butDownloadClick:"), Target = this });
		}
	}
}
