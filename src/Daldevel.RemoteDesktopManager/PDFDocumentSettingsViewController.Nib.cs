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
