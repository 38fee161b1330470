/*
 * Dialog controller that changes a user's password. The password fields are exported as
 * Objective-C keys so bound controls can read and write them. When OK is clicked, OnBeforeOKClick
 * checks that the new password is non-empty and matches the confirmation, then asks the security
 * data source to change it. Only if that succeeds does it update the offline password hash, save
 * options and show a confirmation.
 */
namespace Daldevel.RemoteDesktopManager
{
	using System;
	using Client;
	using Daldevel.RemoteDesktopManager.Business.Entities;
	using Daldevel.RemoteDesktopManager.Business.DataSources;
	using Daldevel.RemoteDesktopManager.Properties;
	using Daldevel.Utils;
	using Foundation;

	[Register("ChangePasswordViewController")]
	public class ChangePasswordViewController : BaseViewController
	{
		private readonly SecuritySubDataSource _securitySubDataSource;
		private readonly UserEntity _user;
		private string _confirmPassword;
		private string _newPassword;
		private string _oldPassword;
		/// <summary>
		/// Starts true; the Cancel button's hidden binding reads this value from AwakeFromNib
		/// onward.
		/// </summary>
		private bool _canCancel = true;

		public ChangePasswordViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ChangePasswordViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// The user defaults to null, and a null user is passed to ChangePassword unchanged.
		/// </summary>
		public ChangePasswordViewController(SecuritySubDataSource securitySubDataSource, UserEntity user = null) : base(ChangePasswordView.IdName, NSBundle.MainBundle)
		{
			_securitySubDataSource = securitySubDataSource;
			_user = user;
		}
		
		public new ChangePasswordView View
		{
			get
			{
				return (ChangePasswordView)base.View;
			}
		}

		[Export("canCancel")]
		public bool CanCancel
		{
			get { return _canCancel; }
			set
			{
				// The change notifications let the Cancel button's binding see the new value.
				WillChangeValue("canCancel");
				_canCancel = value;
				DidChangeValue("canCancel");
			}
		}

		[Export("confirmPassword")]
		private string ConfirmPassword
		{
			get { return _confirmPassword; }
			set
			{
				_confirmPassword = value;
			}
		}

		[Export("newPassword")]
		private string NewPassword
		{
			get { return _newPassword; }
			set
			{
				_newPassword = value;
			}
		}

		[Export("oldPassword")]
		private string OldPassword
		{
			get { return _oldPassword; }
			set
			{
				_oldPassword = value;
			}
		}
		
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			if (DialogHost != null)
			{
				// Binds the Cancel button's hidden state directly to canCancel with no options, so
				// setting CanCancel updates the button without further code.
				DialogHost.CancelButton.Bind(new NSString("hidden"), this, "canCancel", ObjectHelper.NSDictionaryEmpty);
			}
		}

		/// <summary>
		/// Each failure path shows a validation message and returns false without calling the base,
		/// so only a fully successful change reaches the base OK handling.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (String.IsNullOrEmpty(NewPassword))
			{
				Kernel.UIService.ShowValidationMessage(MsgResources.TheNewPasswordIsInvalid);
				return false;
			}

			if (NewPassword != ConfirmPassword)
			{
				Kernel.UIService.ShowValidationMessage(MsgResources.TheConfirmedPasswordDoesNotMatch);
				return false;
			}

			try
			{
				// The new password is converted once, and the same secure string feeds both the
				// server change and the offline hash.
				var newPassword = NewPassword.ToSecureString();
				string err;
				if (!_securitySubDataSource.ChangePassword(_user, OldPassword.ToSecureString(), newPassword, out err))
				{
					// An empty or null error text falls back to the generic failure message.
					Kernel.UIService.ShowValidationMessage(String.IsNullOrEmpty(err) ? MsgResources.UnableToChangeThePassword : err);
					return false;
				}

				// The offline hash is updated only after the data source accepts the change.
				Daldevel.RemoteDesktopManager.Managers.OfflineManager.SetOfflinePasswordHash(newPassword);
			}
			catch
			{
				Kernel.UIService.ShowValidationMessage(MsgResources.UnableToChangeThePassword);
				return false;
			}

			Kernel.OptionService.SaveOptions();
			Kernel.UIService.ShowMessage(MsgResources.YourNewPasswordIsNowActive);
			return base.OnBeforeOKClick();
		}
	}
}
