using System;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BaseDataEntrySettingsViewController")]
	public class BaseDataEntrySettingsViewController : BaseSettingsViewController
	{
		public BaseDataEntrySettingsViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BaseDataEntrySettingsViewController(NSCoder coder)
			: base(coder)
		{
		}

		public BaseDataEntrySettingsViewController(IConnectionTypeDescriptor descriptor, string nibName, NSBundle bundle)
			: base(descriptor, nibName, bundle)
		{
		}

		// The credit card's password, which its editor binds as "Password" (the entry keeps it as CreditCardPassword).
		[Export("Password")]
		public string Password
		{
			get { return ConnectionModel?.DataEntry.CreditCardPassword; }
			set
			{
				WillChangeValue("Password");
				ConnectionModel.DataEntry.CreditCardPassword = value;
				DidChangeValue("Password");
			}
		}

		/// <summary>The data entry, under the name the credential data entry editor binds its password to (DataSource.ConnectionPassword).</summary>
		[Export("DataSource")]
		public Client.Scaffolds.DataEntryConnectionModel DataSource
		{
			get { return ConnectionModel?.DataEntry; }
		}

		/// <summary>Whether the password field can be typed into: a data entry's password is its own.</summary>
		[Export("UseCommonPassword")]
		public bool UseCommonPassword
		{
			get { return true; }
		}
	}
}
