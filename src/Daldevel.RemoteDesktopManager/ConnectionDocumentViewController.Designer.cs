using System.CodeDom.Compiler;
using Foundation;


namespace Daldevel.RemoteDesktopManager
{
	[GeneratedCodeAttribute("Xcode", "4.5")]
	partial class ConnectionDocumentViewController
	{
		void ReleaseDesignerOutlets()
		{
			if (ipEntryImage != null) {
				ipEntryImage.Dispose ();
				ipEntryImage = null;
			}
			if (txtName != null) {
				txtName.Dispose ();
				txtName = null;
			}
			if (bHeaderBox != null) {
				bHeaderBox.Dispose ();
				bHeaderBox = null;
			}
		}
	}
}
