/*
 * Edits the user's own Google Drive account: an email and a refresh token loaded from and saved to
 * Kernel.DataSourceService.UserSettings. Initialize fills both properties. The validate action
 * runs an interactive sign-in whose Connected handler stores a new refresh token, and
 * OnBeforeOKClick writes both values back and saves them. Setting RefreshToken also recomputes the
 * exported status text, and an extra Clear button added to the dialog empties both values.
 */
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("GoogleDriveMyAccountSettingsViewController")]
	public class GoogleDriveMyAccountSettingsViewController : BaseViewController
	{
        /// <summary>
        /// Created in code rather than in the XIB; it reaches the dialog through
        /// AdditionalDialogControls and is configured in AwakeFromNib.
        /// </summary>
        private NSButton btnClear = new NSButton();

        private string email;
        private string refreshToken;
        private string accountStatus;
        private HeaderView headerView;

        #region Ctors

        #region Constructors
        // Called when created from unmanaged code
        public GoogleDriveMyAccountSettingsViewController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public GoogleDriveMyAccountSettingsViewController (NSCoder coder) : base (coder)
		{
		}

		// Call to load from the XIB/NIB file
		public GoogleDriveMyAccountSettingsViewController () : base ("GoogleDriveMyAccountSettingsViewController", NSBundle.MainBundle)
		{
		}

	    /// <summary>
	    /// Builds a new array on each read, holding only the Clear button.
	    /// </summary>
	    public override IEnumerable<NSControl> AdditionalDialogControls { get { return new NSButton[] { btnClear }; } }
        #endregion

        #endregion

        #region Properties

        [Export("email")]
		public string Email
		{
			get
			{
				return email;
			}
			set
			{
				WillChangeValue("email");
				email = value;
				DidChangeValue("email");
			}
		}

		/// <summary>
		/// Every assignment, from Initialize, the Clear button or the Connected handler, recomputes
		/// the status. Null or empty gives the not-validated message; otherwise the validated
		/// message is formatted with the current Email.
		/// </summary>
		[Export("refreshToken")]
		public string RefreshToken
		{
			get
			{
				return refreshToken;
			}
			set
			{
				WillChangeValue("RefreshToken");
				refreshToken = value;
				DidChangeValue("RefreshToken");
				_accountStatus = string.IsNullOrEmpty(refreshToken) ? MsgResources.TheAccountNotValidatedYet : string.Format(MsgResources.TheAccountHasBeenValidatedShouldWorkProperly, Email);
			}
		}

		public new GoogleDriveMyAccountSettingsView View
		{
			get
			{
				return (GoogleDriveMyAccountSettingsView)base.View;
			}
		}

		[Export("accountStatus")]
		private string _accountStatus
		{
			get
			{
				return accountStatus;
			}
			set
			{
				WillChangeValue("accountStatus");
				accountStatus = value;
				DidChangeValue("accountStatus");
			}
		}
		#endregion

	    public override void AwakeFromNib()
	    {
            base.AwakeFromNib();
            hvHeaderView.Image = ImageResources.CredentialGoogleDriveLarge;
            hvHeaderView.Title = UIResources.FrmGoogleDriveMyAccountSettings_WizardTitle;
            btnClear.Title = UIResources.butClear;
            btnClear.BezelStyle = NSBezelStyle.Rounded;
            btnClear.SetButtonType(NSButtonType.MomentaryPushIn);
            // Only the properties change here; UserSettings is updated only when OK is accepted.
            btnClear.Activated += (sender, e) => 
            {
                Email = string.Empty;
                RefreshToken = string.Empty;
            };
        }

        #region BaseViewController Override

        /// <summary>
        /// Copies both values into UserSettings and saves them, but only after the base check
        /// passes.
        /// </summary>
        public override bool OnBeforeOKClick()
		{
            if (!base.OnBeforeOKClick())
                return false;

			Kernel.DataSourceService.UserSettings.GoogleDriveUsername = Email;
			Kernel.DataSourceService.UserSettings.GoogleDriveRefreshToken = RefreshToken;

			Kernel.DataSourceService.SaveUserSettings();
            return true;
		}

		protected override void Initialize()
		{
			// Email is set first because the RefreshToken setter formats the status with Email;
			// the reverse order would show the previous email.
			Email = Kernel.DataSourceService.UserSettings.GoogleDriveUsername;
			RefreshToken = Kernel.DataSourceService.UserSettings.GoogleDriveRefreshToken;
		}

        #endregion


        #region Actions

        [Action("butValidateWithGoogleDriveClick:")]
        void ButValidateWithGoogleDriveClick(NSObject sender)
        {
            ValidateWithGoogleDrive();
        }        
        #endregion

        GoogleDriveClient googleDriveAPI;
        /// <summary>
        /// Same flow as the connection editor's sign-in, but without a password or proxy. The sheet
        /// is prefilled with Email only, and Connect runs only when a non-blank authorization code
        /// comes back.
        /// </summary>
        void ValidateWithGoogleDrive()
        {
            
            string authCode = string.Empty;
            string codeVerifier = string.Empty;

            googleDriveAPI = new GoogleDriveClient();
            byte[] bf = new byte[64];
            googleDriveAPI.GenerateCodeVerifier(bf);
            codeVerifier = Encoding.Default.GetString(bf);
            googleDriveAPI.Auth_CodeVerifier = codeVerifier;

            GoogleDriveLoginViewController gDriveLogin = new GoogleDriveLoginViewController(Email, string.Empty, !string.IsNullOrWhiteSpace(Email), codeVerifier);

            DialogResult result = DialogHelper.RunSheetForController(gDriveLogin);
            authCode = gDriveLogin.Token;

            googleDriveAPI.Connected += OnGoogleDriveAPIConnected;
            googleDriveAPI.Host = APIHost.GoogleDrive;
            googleDriveAPI.Auth_RedirectUri = APIHost.GoogleDriveOauthRedirectURI;
            googleDriveAPI.Auth_AuthCode = authCode;
            googleDriveAPI.Auth_ClientId = APPKeyValues.GoogleDriveAppClientId;
            googleDriveAPI.Auth_ClientSecret = APPKeyValues.GoogleDriveAppClientSecret;

            if (!string.IsNullOrWhiteSpace(googleDriveAPI.Auth_AuthCode))
            {
                CompletionCode code = googleDriveAPI.Connect();
            }
        }

		/// <summary>
		/// Sets RefreshToken through the UI service so its setter's KVO notice and status update
		/// run there, then passes the property's value to the client.
		/// </summary>
		void OnGoogleDriveAPIConnected(object sender, EventArgs e)
		{
            Kernel.UIService.Invoke(() => RefreshToken = googleDriveAPI.GetRefreshToken());
            googleDriveAPI.Auth_RefreshToken = RefreshToken;
        }

		/// <summary>
		/// Header outlet; AwakeFromNib sets its image and title.
		/// </summary>
		[Outlet]
		private HeaderView hvHeaderView
		{
			get
			{
				return headerView;
			}
			set
			{
				headerView = value;
			}
		}

		/// <summary>
		/// Disposes the header outlet if set and clears it, so repeated calls are harmless.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (hvHeaderView != null)
			{
				hvHeaderView.Dispose();
				hvHeaderView = null;
			}
		}
    }
}
