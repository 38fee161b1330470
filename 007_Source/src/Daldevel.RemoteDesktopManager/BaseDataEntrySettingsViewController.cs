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
	}
}
