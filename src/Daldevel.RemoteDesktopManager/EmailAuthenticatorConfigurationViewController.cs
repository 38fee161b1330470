/*
 * Runs a dialog that sets up email two-factor authentication for one user. The send button makes a
 * new secret, computes the current code from it and the configured interval, and emails it through
 * EmailTwoFactorDescriptor. It keeps the secret in Secret. On OK, ValidationCode is checked
 * against that secret and interval, unless the configure-later checkbox is shown and ticked. The
 * properties raise key-value notifications so AppKit bindings follow them. UpdateView recomputes
 * canSave and the prompt text whenever the checkbox or the code changes.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Client;
using AppKit;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using System.Security;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmailAuthenticatorConfigurationViewController")]
	public class EmailAuthenticatorConfigurationViewController : BaseViewController
	{
		private readonly Guid _userID;
		/// <summary>
		/// Fixed at construction and decides whether the configure-later option is offered at all.
		/// It differs from CanConfigureLater, which holds the checkbox's bound value.
		/// </summary>
		private readonly bool _canConfigureLater;

		private string _accountName;
		[Export("account")]
		public string AccountName
		{
			get
			{
				return _accountName;
			}
			set
			{
				WillChangeValue("account");
				_accountName = value;
				DidChangeValue("account");
			}
		}

		private readonly NSButton _configureLater = new NSButton();
		public override IEnumerable<NSControl> AdditionalDialogControls
		{
			get
			{
				yield return _configureLater;
			}
		}

		private bool _canConfigureLaterVar;
		/// <summary>
		/// The setter calls UpdateView inside the Will/DidChangeValue bracket, so toggling the
		/// checkbox refreshes canSave and the OK button bound to it.
		/// </summary>
		[Export("canConfigureLater")]
		public bool CanConfigureLater
		{
			get
			{
				return _canConfigureLaterVar;
			}
			private set
			{
				WillChangeValue("canConfigureLater");
				_canConfigureLaterVar = value;
				UpdateView();
				DidChangeValue("canConfigureLater");
			}
		}

		private bool _canSave;
		[Export("canSave")]
		private bool CanSave
		{
			get
			{
				return _canSave;
			}
			set
			{
				WillChangeValue("canSave");
				_canSave = value;
				DidChangeValue("canSave");
			}
		}

		private string _emailTwoFactorSend;
		[Export("emailTwoFactorSend")]
		private string EmailTwoFactorSend
		{
			get
			{
				return _emailTwoFactorSend;
			}
			set
			{
				WillChangeValue("emailTwoFactorSend");
				_emailTwoFactorSend = value;
				DidChangeValue("emailTwoFactorSend");
			}
		}

		public string Secret { get; set; }

		private string _verificationCode;
		[Export("validationCode")]
		public string ValidationCode
		{
			get
			{
				return _verificationCode;
			}
			private set
			{
				WillChangeValue("validationCode");
				_verificationCode = value;
				UpdateView();
				DidChangeValue("validationCode");
			}
		}

        public new EmailAuthenticatorConfigurationView View
		{
			get
			{
                return (EmailAuthenticatorConfigurationView)base.View;
			}
		}

		private ISecurityManager _manager;
		private ISecurityManager Manager
		{
			get
			{
				return _manager;
			}
			set
			{
				_manager = value;
			}
		}

		public EmailAuthenticatorConfigurationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public EmailAuthenticatorConfigurationViewController(NSCoder coder) : base(coder)
		{
		}

		public EmailAuthenticatorConfigurationViewController(
			string accountName, 
            ISecurityManager manager, 
			Guid userID,
			bool canConfigureLater = false
			) : this(canConfigureLater)
		{
			AccountName = accountName;
			Manager = manager;
			_userID = userID;
		}

		public EmailAuthenticatorConfigurationViewController(bool canConfigureLater) 
			: base("EmailAuthenticatorConfigurationViewController", NSBundle.MainBundle)
		{
			_configureLater.Hidden = !canConfigureLater;
			_canConfigureLater = canConfigureLater;
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			DialogHost.OKButton.Title = UIResources.butSave;
			// The OK button's enabled state follows CanSave through a binding, not through direct
			// assignment.
			DialogHost.OKButton.Bind("enabled".ToNSString(), this, "canSave", ObjectHelper.NSDictionaryEmpty);
			_configureLater.SetButtonType(NSButtonType.Switch);
			_configureLater.Title = UIResources.lblConfigureLaterByUser;
			_configureLater.Bind("value".ToNSString(), this, "canConfigureLater", ObjectHelper.NSDictionaryEmpty);
			UpdateView();
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			// A ticked checkbox counts only while it is visible, so a dialog built without
			// configure-later always requires a valid code.
			if (_configureLater.Hidden == false)
			{
				if (CanConfigureLater)
				{
					return true;
				}
			}

			// Validates against the Secret stored by the last send, using the same interval that
			// produced the emailed code. Secret stays unset until the send button has been
			// clicked.
			if (GoogleAuthenticatorManager.IsValid(Secret, ValidationCode, GetInterval()))
			{
				return true;
			}

			MessageHelper.InformationCanceled(MsgResources.UnableToValidateYourEmailAuthenticator);
			return false;
		}

		protected override void Initialize()
		{
			base.Initialize();

			UpdateView();

			// A non-empty account from EmailTwoFactorDescriptor replaces the name passed to the
			// constructor.
			if (!String.IsNullOrEmpty(EmailTwoFactorDescriptor.Account))
			{
				AccountName = EmailTwoFactorDescriptor.Account;
			}
		}

		private int GetInterval()
		{
			// Remote generic data sources ask the server for the interval, while a local manager
			// reads it from its instance. Every other case falls back to 0.
			if (!(Manager is RDMSLocalManager) && ConnectionManager.DataSource.DataSourceType == DataSourceType.RDMSGeneric)
			{
				return (ConnectionManager.DataSource as RDMSConnectionDataSource).Client.GetTwoFactorEmailInterval();
			}
			else if (Manager is RDMSLocalManager)
			{
				return ((RDMSLocalManager)Manager).Instance.TwoFactorEmailInterval;
			}

			return 0;
		}

		private void UpdateView()
		{
			// For example, a ticked checkbox with an empty code gives true. An unticked checkbox
			// with code "123456" also gives true, but an empty code alone gives false.
			CanSave = CanConfigureLater || !String.IsNullOrEmpty(ValidationCode);

			// Uses the constructor flag rather than the checkbox state, so the message only
			// depends on whether configure-later was offered.
			EmailTwoFactorSend = _canConfigureLater ? MsgResources.EmailTwoFactorConfiguration : String.Format(UIResources.lblEmailTwoFactorSent, AccountName);
		}

		[Export ("butSendEmailValidationCodeClick:")]
		private void ButSendEmailValidationCodeClicked(NSObject sender)
		{
			var info = new TwoFactorInfo();
			info.AccountName = AccountName;
			info.AuthenticationType = TwoFactorAuthenticationType.Email;
			info.Key = GoogleAuthenticatorManager.GenerateSecret();

			info.ValidationCode = GoogleAuthenticatorManager.GetPassword(info.Key, GetInterval());

			// Kept so OnBeforeOKClick validates against this key. Clicking again replaces it, and
			// earlier emailed codes then stop matching.
			Secret = info.Key;

			EmailTwoFactorDescriptor.SendConfigurationTwoFactorEmail(info, _userID, Manager);
			MessageHelper.InformationCanceled(MsgResources.EmailSent);
		}

		void ReleaseDesignerOutlets()
		{
		}

	}
}
