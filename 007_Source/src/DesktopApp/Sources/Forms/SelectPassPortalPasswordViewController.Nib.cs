using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SelectPassPortalPasswordViewController
	{
		/// <summary>The nib's filter of the passwords, and Refresh in the menu of the clients.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var filter = new NSSearchField { PlaceholderString = UIResources.lblFilter };
			filter.Bind("value", this, "filter", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(filter);
			ovClients.Menu = new NSMenu();
			ovClients.Menu.AddItem(new NSMenuItem(UIResources.mnuRefresh, new Selector("mnuRefreshClick:"), string.Empty) { Target = this });
		}
	}
}
