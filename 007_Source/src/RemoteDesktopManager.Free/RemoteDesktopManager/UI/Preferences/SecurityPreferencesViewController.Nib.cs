using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SecurityPreferencesViewController
	{
		/// <summary>The titles of the nib's application password radio buttons, and its offline access box bound to the option.</summary>
		public override void LoadView()
		{
			base.LoadView();

			rbxNoApplicationPassword.Title = UIResources.lblNone;
			rbxApplicationPassword.Title = UIResources.lblApplicationPassword;
			rbxComputerPassword.Title = UIResources.lblComputerPassword;
			chkPromptForOfflineAccess.Title = UIResources.lblPromptForOfflineAccess;
			chkPromptForOfflineAccess.SetButtonType(NSButtonType.Switch);
			chkPromptForOfflineAccess.Bind("value", this, "promptForOfflineAccess", ObjectHelper.NSDictionaryEmpty);
		}
	}
}
