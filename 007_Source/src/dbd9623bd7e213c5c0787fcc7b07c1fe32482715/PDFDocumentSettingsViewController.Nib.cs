// PDFDocumentSettingsViewController: what its nib holds besides the outlets the loader makes: the tab view tvTabs with
// its one tab, the document's settings (whose view the controller sets when it awakes).
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public partial class PDFDocumentSettingsViewController
	{
		public override void LoadView()
		{
			tvTabs = new NSTabView();
			tvTabs.Add(new NSTabViewItem());
			base.LoadView();
			View.AddSubview(tvTabs);
		}
	}
}
