using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class PlayListSaveLocationViewController
	{
		/// <summary>The Local button, and the titles, actions and hiding of the nib's Private vault and Shared buttons.</summary>
		public override void LoadView()
		{
			base.LoadView();

			View.AddSubview(new NSButton { Title = UIResources.lblLocal, Action = new Selector("butLocalClick:"), Target = this });
			butPrivateVault.Title = UIResources.mnuPrivateVault;
			butPrivateVault.Action = new Selector("butPrivateVaultClick:");
			butPrivateVault.Target = this;
			butShared.Title = UIResources.lblShared;
			butShared.Action = new Selector("butSharedClick:");
			butShared.Target = this;
			butPrivateVault.Bind("hidden", this, "hidePrivateVault", ObjectHelper.NSDictionaryEmpty);
			butShared.Bind("hidden", this, "hideShared", ObjectHelper.NSDictionaryEmpty);
		}
	}
}
