// PDFDocumentSettingsViewController: what its nib holds besides the outlets the loader makes: the tab view tvTabs with
// its one tab, the document's settings (whose view the controller sets when it awakes).
namespace Daldevel.RemoteDesktopManager
{
	public partial class PDFDocumentSettingsViewController
	{
		public override void LoadView()
		{
			tvTabs = NibTabs.TabView(1);
			base.LoadView();
			View.AddSubview(tvTabs);
		}
	}
}
