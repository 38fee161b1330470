using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class CyberArkAimEnterPasswordViewController
	{
		/// <summary>The nib's password field, bound to the password.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var password = new NSSecureTextField { PlaceholderString = UIResources.lblPassword };
			password.Bind("value", this, "password", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(password);
		}
	}
}
