/*
 * Edits a OneDrive explorer entry: it configures the password-style fields, binds them to the
 * SkyDrive model and shows whether the account holds a refresh token. The view binds to four
 * exported properties: accountStatus, accountValidated, businessTypeHidden and loginEnabled.
 * AwakeFromNib computes their starting values, and an ObservingHandler then keeps them updated
 * from the SkyDrive model and the connection's credential source mode. The validate button fills a
 * new SkyDriveConnection from the model and runs an authentication sheet. It writes the resulting
 * refresh token back, and that change fires RefreshTokenObserver to refresh the status.
 */
using System;
using System.Diagnostics;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("OneDriveConnectionSettingsViewController")]
	[EditorForTypeDescriptor (typeof(global::Daldevel.RemoteDesktopManager.Business.OneDriveExplorerConnectionTypeDescriptor))]
	public partial class OneDriveConnectionSettingsViewController : global::Daldevel.RemoteDesktopManager.BaseSettingsViewController {
		/// <summary>
		/// Holds the three subscriptions started in AwakeFromNib. It is disposed in Dispose before
		/// the base controller.
		/// </summary>
		global::Client.ObservingHandler observing = new global::Client.ObservingHandler();

		public OneDriveConnectionSettingsViewController (IntPtr handle) : base (handle) {}
		[Export ("initWithCoder:")]
		public OneDriveConnectionSettingsViewController (NSCoder coder) : base (coder) {}

		public OneDriveConnectionSettingsViewController(global::Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor descriptor) : base(descriptor, "OneDriveConnectionSettingsView", NSBundle.MainBundle) {}
		public new OneDriveConnectionSettingsView View { get { return (OneDriveConnectionSettingsView) base.View; } }

		string accountStatusValue;

		[Export("accountStatus")]
		string accountStatus
		{
			get { return accountStatusValue; }
			set
			{
				WillChangeValue ("accountStatus");
				accountStatusValue = value;
				DidChangeValue ("accountStatus");
			}
		}

		bool accountValidatedValue;

		[Export("accountValidated")]
		bool accountValidated
		{
			get { return accountValidatedValue; }
			set
			{
				WillChangeValue ("accountValidated");
				accountValidatedValue = value;
				DidChangeValue ("accountValidated");
			}
		}

		[Export("businessTypeHidden")]
		bool businessTypeHidden
		{
			get { return businessTypeHiddenValue; }
			set
			{
				WillChangeValue ("businessTypeHidden");
				businessTypeHiddenValue = value;
				DidChangeValue ("businessTypeHidden");
			}
		}

		/// <summary>
		/// Starts true, so the business inputs stay hidden until OneDriveTypeValueObserver
		/// evaluates the model in AwakeFromNib.
		/// </summary>
		bool businessTypeHiddenValue = true;

		bool loginEnabledValue;

		/// <summary>
		/// True only when the credential source mode is UseCustomCredentials. It drives the
		/// password view's hidden binding and decides which credentials ValidateWithOneDrive uses.
		/// </summary>
		[Export("loginEnabled")]
		bool loginEnabled
		{
			get { return loginEnabledValue; }
			set
			{
				WillChangeValue ("loginEnabled");
				loginEnabledValue = value;
				DidChangeValue ("loginEnabled");
			}
		}

		[Outlet]
		global::Client.Controls.RDMPasswordView pvClientID { get; set; }

		[Outlet]
		global::Client.Controls.RDMPasswordView pvPassword { get; set; }

		[Outlet]
		global::Client.Controls.RDMPasswordView pvSecretID { get; set; }

		[Outlet]
		NSTextFieldCell txtDelay { get; set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib ();
			pvPassword.ShowOptionButton = true;
			pvPassword.ShowToggleButton = true;
			
			pvClientID.ShowOptionButton = false;
			pvClientID.ShowToggleButton = true;
			
			pvSecretID.ShowOptionButton = false;
			pvSecretID.ShowToggleButton = true;
			
			// The continuous-update option makes the model's Password change on each edit rather
			// than only when editing ends.
			pvPassword.TextField.Bind(new NSString("value"), ConnectionModel.SkyDrive, "Password", NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), global::Client.AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
			// The negate transformer enables the password view only while AlwaysAskForPassword is
			// false.
			pvPassword.Bind(new NSString("enabled" ), ConnectionModel.SkyDrive,	 "AlwaysAskForPassword", NSDictionary.FromObjectAndKey(global::Client.AppkitConstants.NSNegateBooleanTransformerName, global::Client.AppkitConstants.NSValueTransformerNameBindingOption));
			// Hidden follows loginEnabled directly, so the password view is hidden while custom
			// credentials are selected.
			pvPassword.Bind(new NSString("hidden"  ), this,						 "loginEnabled", global::Daldevel.RemoteDesktopManager.ObjectHelper.NSDictionaryEmpty);
			
			// An empty RefreshToken gives the not-validated text; otherwise LiveID is formatted
			// into the validated text. RefreshTokenObserver repeats this logic for later changes.
			accountStatus = string.IsNullOrEmpty(ConnectionModel.SkyDrive.RefreshToken) ? global::Daldevel.RemoteDesktopManager.Properties.MsgResources.TheAccountNotValidatedYet : string.Format(global::Daldevel.RemoteDesktopManager.Properties.MsgResources.TheAccountHasBeenValidatedShouldWorkProperly, ConnectionModel.SkyDrive.LiveID);
			accountValidated = !string.IsNullOrEmpty(ConnectionModel.SkyDrive.RefreshToken);

			// Reads the mode's current value from the model, and a null mode counts as not custom.
			// Later changes arrive through CredentialSourceModeObserver.
			loginEnabled = this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (int)global::Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.UseCustomCredentials;
			// Called directly with null arguments to set businessTypeHidden before observing
			// starts. The observer ignores its arguments, so this works.
			OneDriveTypeValueObserver(null, null, null);

			// Each subscription asks only for New values, which is why the starting values above
			// are computed by hand first.
			observing.StartObserving(ConnectionModel.SkyDrive, "RefreshToken", NSKeyValueObservingOptions.New, RefreshTokenObserver);
			observing.StartObserving(ConnectionModel.SkyDrive, "OneDriveTypeValue", NSKeyValueObservingOptions.New, OneDriveTypeValueObserver);
			observing.StartObserving(this.ConnectionModel, "CredentialSourceMode", NSKeyValueObservingOptions.New, CredentialSourceModeObserver);
		}

		public void RefreshTokenObserver(String keyPath, NSObject observable, NSDictionary change)
		{
			accountStatus = string.IsNullOrEmpty(ConnectionModel.SkyDrive.RefreshToken) ? global::Daldevel.RemoteDesktopManager.Properties.MsgResources.TheAccountNotValidatedYet : string.Format(global::Daldevel.RemoteDesktopManager.Properties.MsgResources.TheAccountHasBeenValidatedShouldWorkProperly, ConnectionModel.SkyDrive.LiveID);
			accountValidated = !string.IsNullOrEmpty(ConnectionModel.SkyDrive.RefreshToken);
		}

		public void OneDriveTypeValueObserver(String keyPath, NSObject observable, NSDictionary change)
		{
			// Only the exact text "OneDrive" shows the business inputs; any other text hides them.
			if (ConnectionModel.SkyDrive.OneDriveTypeValue.Text == "OneDrive")
			{
				businessTypeHidden = false;
			}
			else
			{
				businessTypeHidden = true;
			}
		}

		public void CredentialSourceModeObserver(String keyPath, NSObject observable, NSDictionary change)
		{
			// The new value comes from the change dictionary. If it is missing or not an
			// EnumValueModel, the cast yields null and loginEnabled becomes false.
			var enumValueModel = change[global::Client.AppkitConstants.NSKeyValueChangeNewKey] as global::Client.Scaffolds.EnumValueModel;
			this.loginEnabled = enumValueModel != null && enumValueModel.Value == (int) global::Daldevel.RemoteDesktopManager.Business.CredentialSourceMode.UseCustomCredentials;
		}

		public override bool OnBeforeOKClick()
		{
			// Accepts the delay only within 2000 to 999999 inclusive. For example, 1500 or 1000000
			// returns false, and no message is shown here.
			if (this.txtDelay.IntValue < 2000 || this.txtDelay.IntValue > 999999)
			{
				return false;
			}
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			observing.Dispose ();
			base.Dispose (disposing);
		}

		void ValidateWithOneDrive()
		{
			// A separate connection object is filled field by field from the model and handed to
			// the authentication sheet.
			var connection = new global::Daldevel.RemoteDesktopManager.Business.SkyDriveConnection();
			if (loginEnabled)
			{
				connection.LiveID = ConnectionModel.SkyDrive.LiveID;
				connection.Password = ConnectionModel.SkyDrive.Password;
			}
			else
			{
				// Without custom credentials, the user name and password come from the credential
				// resolved for a clone of this entry, using the UserCredentialIfRequired mode.
				var credential = global::Daldevel.RemoteDesktopManager.Kernel.CredentialTypeService.GetCredentialResolved(ConnectionModel.Connection.Clone(false, false), ConnectionModel.ID.ToString(), global::Daldevel.RemoteDesktopManager.CredentialRepositoryDestination.None, global::Daldevel.RemoteDesktopManager.CredentialResolveMode.UserCredentialIfRequired);
				connection.LiveID = credential.UserName;
				connection.Password = credential.Password;
			}
			connection.ForBusinessClientID = ConnectionModel.SkyDrive.ForBusinessClientID;
			connection.ForBusinessSecretID = ConnectionModel.SkyDrive.ForBusinessSecretID;
			connection.MacroDelay = ConnectionModel.SkyDrive.MacroDelay;
			connection.AutoAcceptAPIPermissions = ConnectionModel.SkyDrive.AutoAcceptAPIPermissions;
			connection.AlwaysAskForPassword = ConnectionModel.SkyDrive.AlwaysAskForPassword;

			if (ConnectionModel.SkyDrive.OneDriveTypeValue.Text == "OneDrive")
			{
				connection.OneDriveType = global::Daldevel.RemoteDesktopManager.Business.OneDriveType.OneDriveForBusiness;
			}
			else
			{
				connection.OneDriveType = global::Daldevel.RemoteDesktopManager.Business.OneDriveType.OneDrive;
			}

			var attestationViewController = new OneDriveAuthenticationViewController(connection);
			// The sheet is attached to this view's window.
			var ret = global::Daldevel.RemoteDesktopManager.DialogHelper.RunSheetForController(attestationViewController, View.Window);

			// A null access token clears RefreshToken to empty, which through RefreshTokenObserver
			// shows the not-validated status again. Otherwise the new refresh token is stored and
			// the status shows the validated text.
			if (attestationViewController.OneDriveApi.AccessToken == null)
			{
				ConnectionModel.SkyDrive.RefreshToken = string.Empty;
			}
			else
			{
				ConnectionModel.SkyDrive.RefreshToken = attestationViewController.OneDriveApi.AccessToken.RefreshToken;
			}
		}

		private void ReleaseDesignerOutlets()
		{
			if (pvClientID != null) {
				pvClientID.Dispose ();
				pvClientID = null;
			}

			if (pvPassword != null) {
				pvPassword.Dispose ();
				pvPassword = null;
			}

			if (pvSecretID != null) {
				pvSecretID.Dispose ();
				pvSecretID = null;
			}

			if (txtDelay != null) {
				txtDelay.Dispose ();
				txtDelay = null;
			}
		}

		[Action ("butBrowseLocalPathClick:")]
		void butBrowseLocalPathClick (NSObject sender)
		{
			// BrowseLocalPath receives the paths chosen in the open panel.
			DialogHelper.ShowOpenPanel(new string[0], false, false, true, false, string.Empty, new Action<string[]>(BrowseLocalPath), false);
		}

		void BrowseLocalPath(string[] arr)
		{
			// A null or empty selection leaves LocalPath unchanged. With several paths, only the
			// first is stored.
			if (arr != null)
			{
				if (arr.Length > 0)
				{
					this.ConnectionModel.SkyDrive.LocalPath = arr[0];
				}
			}
		}

		[Action ("butClearValidationClick:")]
		void butClearValidationClick (NSObject sender)
		{
			// Emptying the token is enough to mark the account as not validated, since
			// RefreshTokenObserver recomputes accountStatus and accountValidated.
			ConnectionModel.SkyDrive.RefreshToken = string.Empty;
		}

		[Action ("butOneDriveDeveloperHelpClick:")]
		void butOneDriveDeveloperHelpClick (NSObject sender)
		{
			Process.Start("https://help.example/onedrive-developer");
		}

		[Action ("butOneDriveOnlineHelpClick:")]
		void butOneDriveOnlineHelpClick (NSObject sender)
		{
			Process.Start("https://help.example/onedrive-online-help");
		}

		[Action ("butValidateWithOneDriveClick:")]
		void butValidateWithOneDriveClick (NSObject sender)
		{
			ValidateWithOneDrive();
		}
	}
}
