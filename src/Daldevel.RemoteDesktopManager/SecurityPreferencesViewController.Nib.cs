using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SecurityPreferencesViewController
	{
		/// <summary>The titles of the nib's application password and offline security radio buttons, the placeholders of its password fields,
		/// its Apply and Revert buttons, its offline access box bound to the option, and the boxes, fields and buttons of the encryption,
		/// Yubikey, Google Authenticator and Touch ID.</summary>
		public override void LoadView()
		{
			base.LoadView();

			rbxNoApplicationPassword.Title = UIResources.lblNone;
			rbxApplicationPassword.Title = UIResources.lblApplicationPassword;
			rbxComputerPassword.Title = UIResources.lblComputerPassword;
			chkPromptForOfflineAccess.Title = UIResources.lblPromptForOfflineAccess;
			chkPromptForOfflineAccess.SetButtonType(NSButtonType.Switch);
			chkPromptForOfflineAccess.Bind("value", this, "promptForOfflineAccess", ObjectHelper.NSDictionaryEmpty);
			rbxDefaultSecurity.Title = UIResources.lblDefaultSecurity;
			rbxEnhancedSecurity.Title = UIResources.lblEnhancedSecurity;
			txtApplicationPassword.PlaceholderString = UIResources.lblApplicationPassword;
			txtConfirmApplicationPassword.PlaceholderString = UIResources.lblConfirmApplicationPassword;
			txtEnhancedSecurityPassword.PlaceholderString = UIResources.lblOfflinePassword;
			txtConfirmEnhancedSecurityPassword.PlaceholderString = UIResources.lblConfirmOfflinePassword;
			butApply.Title = UIResources.butApply;
			butApply.Activated += (sender, e) => ApplyChanges();
			butRevert.Title = UIResources.butRevert;
			butRevert.Activated += (sender, e) => RevertChanges();

			var boxes = new[]
			{
				(UIResources.lblEncryptWithApplicationPassword, "encryptWithApplicationPassword"),
				(UIResources.lblRequireYubikey, "requireYubikeyAuthentication"),
				(UIResources.lblRequireGoogleAuthenticator, "requireGoogleAuthenticator"),
				(UIResources.lblRequireTouchID, "requiresTouchIDAuthentication")
			};
			foreach (var (title, key) in boxes)
			{
				var box = new NSButton { Title = title };
				box.SetButtonType(NSButtonType.Switch);
				box.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				if (key == "requiresTouchIDAuthentication")
				{
					box.Bind("enabled", this, "supportsTouchID", ObjectHelper.NSDictionaryEmpty);
				}

				View.AddSubview(box);
			}

			var fields = new[] { (UIResources.lblYubikey, "yubikey"), (UIResources.lblAccountName, "accountNameOverride") };
			foreach (var (placeholder, key) in fields)
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field);
			}

			var buttons = new[] { (UIResources.butAdvancedOptions, "butAdvancedOptionsClick:"), (UIResources.butConfigure, "butConfigureClick:") };
			foreach (var (title, action) in buttons)
			{
				View.AddSubview(new NSButton { Title = title, Target = this, Action = new ObjCRuntime.Selector(action) });
			}
		}
	}
}
