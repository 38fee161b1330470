using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedNativeTftpViewController
	{
		/// <summary>The remote file and local folder fields, with Browse and Download; the local file field, with Browse and Upload.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var rows = new (string Key, string Placeholder, string Browse, string Title, string Action)[]
			{
				("remoteFile", UIResources.lblRemoteFile, null, null, null),
				("localFolder", UIResources.lblLocalFolder, "butBrowseLocalFolderClick:", UIResources.butDownload, "butDownloadClick:"),
				("localFile", UIResources.lblLocalFile, "butBrowseLocalFileClick:", UIResources.butUpload, "butUploadClick:")
			};
			foreach (var row in rows)
			{
				var textField = new NSTextField { PlaceholderString = row.Placeholder };
				textField.Bind("value", this, row.Key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
				if (row.Browse != null)
				{
					View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector(row.Browse), Target = this });
					View.AddSubview(new NSButton { Title = row.Title, Action = new Selector(row.Action), Target = this });
				}
			}
		}
	}
}
