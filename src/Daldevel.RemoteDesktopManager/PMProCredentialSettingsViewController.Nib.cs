using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class PMProCredentialSettingsViewController
	{
		/// <summary>The nib's Use my account settings box, and its Browse, Refresh and Open website buttons.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var useMyAccount = new NSButton { Title = UIResources.lblUseMyAccountSettings };
			useMyAccount.SetButtonType(NSButtonType.Switch);
			useMyAccount.Bind("value", this, "useMyAccountSettings", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(useMyAccount);
			foreach (var button in new[] { (UIResources.butBrowse, "butBrowseClick:"), (UIResources.butRefresh, "butRefreshClick:"), (UIResources.butOpenWebsite, "butOpenWebsiteClick:") })
			{
				View.AddSubview(new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this });
			}
		}
	}
}
