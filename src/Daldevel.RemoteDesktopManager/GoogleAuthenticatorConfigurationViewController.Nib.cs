using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class GoogleAuthenticatorConfigurationViewController
	{
		/// <summary>The nib's QR code shown, the secret key to scan or type in the authenticator, and the field of the code it then gives.</summary>
		public override void LoadView()
		{
			base.LoadView();

			ivSecretCode.Bind("value", this, "secretCodeImage", ObjectHelper.NSDictionaryEmpty);
			var key = new NSTextField { PlaceholderString = UIResources.lblSecretKey, Editable = false };
			key.Bind("value", this, "key", ObjectHelper.NSDictionaryEmpty);
			var code = new NSTextField { PlaceholderString = UIResources.lblValidationCode };
			code.Bind("value", this, "validationCode", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(key);
			View.AddSubview(code);
		}
	}
}
