/*
 * Edits a wallet data entry that holds one of a driver license, a membership or a social security
 * number, selected by the entry's WalletType. WalletViewModif turns that type into three exported
 * hidden flags and a label. It runs once in AwakeFromNib and again from ObserveValue whenever
 * walletType changes, through an observer that Dispose removes. The social security number field
 * is a password view wired up by bindings in AwakeFromNib. OnBeforeOKClick clears the values of
 * the types not chosen, so only the selected kind is kept.
 */
using System;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;


namespace Daldevel.RemoteDesktopManager
{
	[Register ("WalletDataEntrySettingsView")]
	public class WalletDataEntrySettingsView : BaseView
	{
		// Constructors first then other...
		
		public WalletDataEntrySettingsView (IntPtr handle) : 
			base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public WalletDataEntrySettingsView (NSCoder coder) : 
			base (coder)
		{
		}
		
		void DisposeChildren()
		{
		}
	}
	
	[Register ("WalletDataEntrySettingsViewController")]
	[EditorForTypeDescriptor (typeof (DataEntryWalletConnectionTypeDescriptor))]
	public partial class WalletDataEntrySettingsViewController : BaseSettingsViewController
	{
		/// <summary>
		/// All three fields start hidden, the same state a type outside the three handled cases
		/// produces, until WalletViewModif runs.
		/// </summary>
		private bool driverLicenseHidden = true;
		private bool membershipHidden = true;
		private bool socialSecurityNumberHidden = true;
		/// <summary>
		/// Text bound to the label beside the visible field; it is empty when no known type is
		/// selected.
		/// </summary>
		private string walletTypeLabel = string.Empty;

		// Constructors first then other...
		
		public WalletDataEntrySettingsViewController (IntPtr handle) : 
			base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public WalletDataEntrySettingsViewController (NSCoder coder) : 
			base (coder)
		{
		}
		
		public WalletDataEntrySettingsViewController (IConnectionTypeDescriptor descriptor) : 
			base (descriptor, "WalletDataEntrySettingsView", NSBundle.MainBundle)
		{
		}
		
		[Outlet]
		RDMPasswordView pvSocialSecurityNumber { get; set; }
		
		void DisposeChildren()
		{
			if (pvSocialSecurityNumber != null)
			{
				pvSocialSecurityNumber.Dispose();
				pvSocialSecurityNumber = null;
			}
		}
		
		/// <summary>
		/// Each exported property wraps its set in Will/DidChangeValue so that bound views, such as
		/// hidden states, update.
		/// </summary>
		[Export ("driverLicenseHidden")]
		public bool DriverLicenseHidden 
		{ 
			get { return driverLicenseHidden; } 
			set
			{
				WillChangeValue("driverLicenseHidden");
				this.driverLicenseHidden = value;
				DidChangeValue("driverLicenseHidden");
				
			}
		}
		
		[Export ("membershipHidden")]
		public bool MembershipHidden
		{ 
			get { return membershipHidden; } 
			set
			{
				WillChangeValue("membershipHidden");
				this.membershipHidden = value;
				DidChangeValue("membershipHidden");
				
			}
		}
		
		[Export ("socialSecurityNumberHidden")]
		public bool SocialSecurityNumberHidden 
		{ 
			get { return socialSecurityNumberHidden; } 
			set
			{
				WillChangeValue("socialSecurityNumberHidden");
				this.socialSecurityNumberHidden = value;
				DidChangeValue("socialSecurityNumberHidden");
				
			}
		}

		public new WalletDataEntrySettingsView View
		{
			get { return (WalletDataEntrySettingsView)base.View; }
		}

		[Export ("walletTypeLabel")]
		public string WalletTypeLabel 
		{ 
			get { return walletTypeLabel; } 
			set
			{
				WillChangeValue("walletTypeLabel");
				this.walletTypeLabel = value;
				DidChangeValue("walletTypeLabel");
			}
		}
		
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			
			// The social security number field shows the reveal toggle but no option button.
			pvSocialSecurityNumber.ShowToggleButton = true;
			pvSocialSecurityNumber.ShowOptionButton = false;
			// Binds the text field's value2 to the entry's password and its value to this
			// controller's viewOptionsValue, then binds the view's value to the model's
			// credentialPassword.
			pvSocialSecurityNumber.TextField.Bind("value2".ToNSString(), ConnectionModel.DataEntry, "password", ObjectHelper.NSDictionaryEmpty);
			pvSocialSecurityNumber.TextField.Bind("value".ToNSString(), this, "viewOptionsValue", ObjectHelper.NSDictionaryEmpty);
			pvSocialSecurityNumber.Bind("value".ToNSString(), ConnectionModel, "credentialPassword", ObjectHelper.NSDictionaryEmpty);
			
			// Applies the current type before observing starts, so the first layout does not wait
			// for a change.
			WalletViewModif();
			
			// Registers for walletType changes with old and new values; ObserveValue reacts to
			// them, and Dispose removes this same registration.
			ConnectionModel.DataEntry.AddObserver(this, "walletType".ToNSString(), NSKeyValueObservingOptions.OldNew, IntPtr.Zero);
		}
		
		protected override void Dispose(bool disposing)
		{
			// Removes the observer added in AwakeFromNib before base disposal.
			ConnectionModel.DataEntry.RemoveObserver(this, "walletType", IntPtr.Zero);
			
			base.Dispose(disposing);
		}
		
		public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
		{
			// Only walletType changes on the data entry are handled here; every other notification
			// goes to the base class.
			if (ofObject == ConnectionModel.DataEntry)
			{
				if ((string)keyPath == "walletType")
				{
					WalletViewModif ();
					
					return;
				}
			}
			
			base.ObserveValue(keyPath, ofObject, change, context);
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
				return false;
			
			// Keeps only the field of the selected type: Membership, for example, empties the
			// driver license and the social security number. An unknown type empties all three.
			switch ((DataEntryWalletType)ConnectionModel.DataEntry.WalletType.Value)
			{
				case DataEntryWalletType.DriverLicense:
					ConnectionModel.DataEntry.WalletMembership = string.Empty;
					ConnectionModel.DataEntry.WalletSocialSecurityNumber = string.Empty;
					break;
				case DataEntryWalletType.Membership:
					ConnectionModel.DataEntry.WalletDriverLicense = string.Empty;
					ConnectionModel.DataEntry.WalletSocialSecurityNumber = string.Empty;
					break;
				case DataEntryWalletType.SocialSecurity:
					ConnectionModel.DataEntry.WalletDriverLicense = string.Empty;
					ConnectionModel.DataEntry.WalletMembership = string.Empty;
					break;
				default:
					ConnectionModel.DataEntry.WalletDriverLicense = string.Empty;
					ConnectionModel.DataEntry.WalletMembership = string.Empty;
					ConnectionModel.DataEntry.WalletSocialSecurityNumber = string.Empty;
					break;
			}
			
			return true;
		}
		
		void WalletViewModif ()
		{
			DataEntryWalletType type = (DataEntryWalletType)ConnectionModel.DataEntry.WalletType.Value;
			
			// At most one flag ends up false. Membership gives DriverLicenseHidden true,
			// MembershipHidden false and SocialSecurityNumberHidden true; any other type hides all
			// three.
			DriverLicenseHidden = type != DataEntryWalletType.DriverLicense;
			MembershipHidden = type != DataEntryWalletType.Membership;
			SocialSecurityNumberHidden = type != DataEntryWalletType.SocialSecurity;
			
			// The label is the resource text with a colon appended, such as lblMembership plus
			// ":"; it is empty for other types.
			switch (type) 
			{
				case DataEntryWalletType.DriverLicense:
					WalletTypeLabel = UIResources.lblDriverLicense + ":";
					break;
				case DataEntryWalletType.Membership:
					WalletTypeLabel = UIResources.lblMembership + ":";
					break;
				case DataEntryWalletType.SocialSecurity:
					WalletTypeLabel = UIResources.lblSocialSecurityNumber + ":";
					break;
				default:
					WalletTypeLabel = string.Empty;
					break;
			}
		}

	}
}
