using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EquivalentUrlsViewController
	{
		/// <summary>The nib's text view of the URLs, one a line.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var urls = new NSTextView();
			urls.Bind("value", this, "urls", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(urls);
		}
	}
}
