using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class WalletDataEntrySettingsViewController
	{
		/// <summary>The nib's label of the wallet type, and its driver license, membership and social security number fields, each shown for its wallet type.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var (placeholder, key, hidden) in new[] { (UIResources.lblDriverLicense, "WalletDriverLicense", "driverLicenseHidden"), (UIResources.lblMembership, "WalletMembership", "membershipHidden") })
			{
				var field = new NSTextField { PlaceholderString = placeholder };
				field.Bind("value", ConnectionModel.DataEntry, key, ObjectHelper.NSDictionaryEmpty);
				field.Bind("hidden", this, hidden, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field);
			}
			pvSocialSecurityNumber.TextField.PlaceholderString = UIResources.lblSocialSecurityNumber;
			pvSocialSecurityNumber.Bind("hidden", this, "socialSecurityNumberHidden", ObjectHelper.NSDictionaryEmpty);
			var label = NSTextField.CreateLabel(string.Empty);
			label.Bind("value", this, "walletTypeLabel", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(label);
		}
	}
}
