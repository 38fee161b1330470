/*
 * Defines a change-password view and its controller. The controller exposes the new and confirmed
 * password as key-value observable properties and fills its header from resources when the nib
 * loads. On OK it validates the two entries, then asks the security data source to change the
 * password for the stored id. Options are saved and a confirmation is shown only after the data
 * source reports success, and every failure path shows a message and returns false.
 */
using System;
using AppKit;
using Foundation;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDMSChangePasswordView")]
	public class RDMSChangePasswordView : BaseView
	{
		#region Constructors
		public RDMSChangePasswordView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMSChangePasswordView(NSCoder coder) : base(coder)
		{
		}
		#endregion

		void ReleaseDesignerOutlets()
		{
		}
	}
    [Register("RDMSChangePasswordViewController")]
    public class RDMSChangePasswordViewController : Client.BaseViewController
	{
		string _confirmPassword;
		/// <summary>
		/// Identifier passed to ChangePassword; only the Guid constructor sets it, so the handle
		/// and coder constructors leave it as Guid.Empty.
		/// </summary>
		readonly Guid _id;
		string _newPassword;

		#region Constructors
		public RDMSChangePasswordViewController(IntPtr handle) : base(handle)
        {
		}

		[Export("initWithCoder:")]
		public RDMSChangePasswordViewController(NSCoder coder) : base(coder)
		{
		}
		
		public RDMSChangePasswordViewController(Guid changePasswordID) : base(AppkitConstants.RDMSChangePasswordViewControllerId, NSBundle.MainBundle)
		{
			_id = changePasswordID;
		}
		#endregion

		#region Outlets
		[Outlet]
		HeaderView hvHeaderView { get; set; }

		/// <summary>
		/// Disposes the header outlet and clears the reference, so a second call finds null and
		/// does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (hvHeaderView != null)
			{
				hvHeaderView.Dispose();
				hvHeaderView = null;
			}
		}
		#endregion

		#region Actions
		#endregion

		#region Properties

		[Export("confirmPassword")]
		public string ConfirmPassword {
			get { return _confirmPassword; }
			// Brackets the assignment with will/did change notifications so observers bound to
			// this property see the new value.
			set
			{
				WillChangeValue(nameof(ConfirmPassword));
				_confirmPassword = value;
				DidChangeValue(nameof(ConfirmPassword));
			}
		}

		[Export("newPassword")]
		public string NewPassword {
			get { return _newPassword; }
			set
			{
				WillChangeValue(nameof(NewPassword));
				_newPassword = value;
				DidChangeValue(nameof(NewPassword));
			}
		}

		new public RDMSChangePasswordView View => (RDMSChangePasswordView)base.View;
        #endregion

        public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			hvHeaderView.Image = ImageResources.DashboardResetPasswordLarge;
			hvHeaderView.Title = UIResources.FrmRDMSChangePassword_WizardTitle;
            hvHeaderView.ImageBackgroundVisible = true;
		}

		/// <summary>
		/// Checks run in order and stop at the first failure: base validation, a non-empty new
		/// password, an exact ordinal match with the confirmation (for example "abc" against "abd"
		/// fails, as does a null confirmation), then a security data source of the RDMS type.
		/// </summary>
		public override bool OnBeforeOKClick ()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			if (string.IsNullOrEmpty(NewPassword))
			{
				DialogHelper.ShowMessage(MsgResources.TheNewPasswordIsInvalid);
				return false;
			}

			if (NewPassword != ConfirmPassword)
			{
				DialogHelper.ShowMessage(MsgResources.TheConfirmedPasswordDoesNotMatch);
				return false;
			}

			var dataSource = Kernel.DataSourceService.DataSource.Security as RDMSSecuritySubDataSource;

			if (dataSource == null)
			{
				DialogHelper.ShowMessage(MsgResources.UnableToChangeThePassword);
				return false;
			}
			// A false return and a thrown exception both show the same message to the user, and
			// the exception is also logged silently.
			try
			{
				if (!dataSource.ChangePassword(_id, NewPassword))
				{
					DialogHelper.ShowMessage(MsgResources.UnableToChangeThePassword);
					return false;
				}
			}
			catch (Exception ex)
			{
				Kernel.LogService.LogSilentError(ex);
				DialogHelper.ShowMessage(MsgResources.UnableToChangeThePassword);
				return false;
			}

			// Reached only after the data source has accepted the change.
			OptionManager.SaveOptions(false);

			DialogHelper.ShowInfo(MsgResources.YourNewPasswordIsNowActive);

			return true;
		}
	}
}
