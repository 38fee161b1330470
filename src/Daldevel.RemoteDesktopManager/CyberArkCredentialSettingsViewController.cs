/*
 * Edits a vault credential resolver entry and lets the user pick a safe from the server.
 * butBrowseSafesClick takes credentials from either the user-wide settings or the entry, then logs
 * in and lists the safes. It shows a selection sheet, stores the chosen safe name and logs off in
 * a finally block once a token exists. A key-value observer on the use-my-account flag drives
 * EnableControls; it is registered in AwakeFromNib and removed in Dispose through the saved
 * observedCredentials reference.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("CyberArkCredentialSettingsViewController")]
	[EditorForTypeDescriptor (typeof(global::Daldevel.RemoteDesktopManager.Business.CyberArkCredentialResolverConnectionTypeDescriptor))]
	public partial class CyberArkCredentialSettingsViewController : global::Daldevel.RemoteDesktopManager.BaseSettingsViewController {
		public CyberArkCredentialSettingsViewController (IntPtr handle) : base (handle) {}
		[Export ("initWithCoder:")]
		public CyberArkCredentialSettingsViewController (NSCoder coder) : base (coder) {}

		public CyberArkCredentialSettingsViewController(global::Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor descriptor) : base(descriptor, "CyberArkCredentialSettingsView", NSBundle.MainBundle) {}

		bool enableControlsValue;

		/// <summary>
		/// Bindable flag for the view, true when the entry supplies its own username and password
		/// rather than the user's account settings.
		/// </summary>
		[Export("enableControls")]
		public bool EnableControls
		{
			get { return enableControlsValue; }
			set
			{
				WillChangeValue ("enableControls");
				enableControlsValue = value;
				DidChangeValue ("enableControls");
			}

		}

		/// <summary>
		/// Keeps the observed credentials object, so Dispose unregisters from the object it
		/// registered on. Null once removed.
		/// </summary>
		NSObject observedCredentials;

		public new CyberArkCredentialSettingsView View { get { return (CyberArkCredentialSettingsView) base.View; } }

		[Action ("butBrowseSafesClick:")]
		void butBrowseSafesClick(NSObject sender)
		{
			string username;
			string password;

			// With user-wide settings selected, the username and password come from UserSettings
			// instead of the entry.
			if (ConnectionModel.Credentials.CyberArkUseMyAccountSettings)
			{
				// If no user-wide username is stored yet, the account settings sheet is shown
				// first. The values are then read from UserSettings after the sheet, whatever it
				// returned.
				if (string.IsNullOrEmpty(global::Daldevel.RemoteDesktopManager.Kernel.DataSourceService.UserSettings.CyberArkUsername))
				{
					var viewcontroller = new CyberArkMyAccountSettingsViewController();
					var dialogResult = global::Daldevel.RemoteDesktopManager.DialogHelper.RunSheetForController(viewcontroller);
				}

				username = global::Daldevel.RemoteDesktopManager.Kernel.DataSourceService.UserSettings.CyberArkUsername;
				password = global::Daldevel.RemoteDesktopManager.Kernel.DataSourceService.UserSettings.CyberArkPassword;
			}
			else
			{
				username = ConnectionModel.Credentials.CyberArkUsername;
				password = ConnectionModel.Credentials.CyberArkPassword;
			}

			string path;
			// A null or empty virtual directory falls back to the default, so with none set,
			// Login, GetSafes and Logoff all use "/psm/1.0/".
			if (!string.IsNullOrEmpty(ConnectionModel.Credentials.CyberArkVirtualDirectoryName))
			{
				path = ConnectionModel.Credentials.CyberArkVirtualDirectoryName;
			}
			else
			{
				path = "/psm/1.0/";
			}

			var apiVersion = ConnectionModel.Credentials.CredentialsConnection.CyberArkApiVersion;
			// Only Api11 takes the authentication mode from the connection. Any other API version
			// forces On.
			var authMode =  apiVersion == global::Daldevel.RemoteDesktopManager.Business.CyberArkApiVersion.Api11 ? ConnectionModel.Credentials.CredentialsConnection.CyberArkAuthenticationMode : Daldevel.RemoteDesktopManager.Business.CyberArkAuthenticationMode.On;

			// Declared before the try so the finally block can tell whether Login returned a
			// token.
			string token = null;

			try
			{
				token = global::Daldevel.RemoteDesktopManager.Managers.CyberArkManager.Login(ConnectionModel.Credentials.CyberArkUrl, path, apiVersion, authMode, username, password);
				// A null or empty token is treated as a failed login. The error is shown and the
				// method returns. The finally block still calls Logoff if the token is empty but
				// not null.
				if (string.IsNullOrEmpty(token))
				{
					bool ret = global::Daldevel.RemoteDesktopManager.Kernel.UIService.ShowErrorMessage(global::Daldevel.RemoteDesktopManager.Properties.MsgResources.CyberArkUnableToConnectToServer, false);
					return;
				}

				var safes = global::Daldevel.RemoteDesktopManager.Managers.CyberArkManager.GetSafes(ConnectionModel.Credentials.CyberArkUrl, path, token);
				// A null safe list is reported as a failure, and the stored safe name is left
				// untouched.
				if (safes == null)
				{
					bool ret = global::Daldevel.RemoteDesktopManager.Kernel.UIService.ShowErrorMessage(global::Daldevel.RemoteDesktopManager.Properties.MsgResources.CyberArkAimUnableToGetSafePleaseVerifyTheNameIsValid, false);
					return;
				}

				var viewcontroller = new SelectCyberArkSafeViewController(safes);
				var result = global::Daldevel.RemoteDesktopManager.DialogHelper.RunSheetForController(viewcontroller);
				// An empty SafeName after the sheet gives the same message as a failed lookup, and
				// CyberArkSafeName keeps its previous value.
				if (string.IsNullOrEmpty(viewcontroller.SafeName))
				{
					bool ret = global::Daldevel.RemoteDesktopManager.Kernel.UIService.ShowErrorMessage(global::Daldevel.RemoteDesktopManager.Properties.MsgResources.CyberArkAimUnableToGetSafePleaseVerifyTheNameIsValid, false);
					return;
				}

				ConnectionModel.Credentials.CyberArkSafeName = viewcontroller.SafeName;
			}
			finally
			{
				// Runs on every exit path, including the early returns and any exception thrown by
				// the calls above, so a session that produced a token gets a Logoff call.
				if (token != null)
				{
					global::Daldevel.RemoteDesktopManager.Managers.CyberArkManager.Logoff(ConnectionModel.Credentials.CyberArkUrl, path, apiVersion, token);
				}
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib ();
			// Registered for New values only. The current value is copied by hand on the next
			// statement.
			ConnectionModel.Credentials.AddObserver(this, "CyberArkUseMyAccountSettings", NSKeyValueObservingOptions.New, IntPtr.Zero);
			observedCredentials = ConnectionModel.Credentials;

			EnableControls = !ConnectionModel.Credentials.CyberArkUseMyAccountSettings;
		}

		protected override void Dispose (bool disposing)
		{
			if (observedCredentials != null) {
				observedCredentials.RemoveObserver(this, "CyberArkUseMyAccountSettings");
				observedCredentials = null;
			}

			base.Dispose (disposing);
		}

		public override void ObserveValue (NSString keyPath, NSObject observed, NSDictionary change, IntPtr context)
		{
			// Only this key on this credentials object updates EnableControls. Anything else goes
			// to the base implementation.
			if (observed == ConnectionModel.Credentials) {
				if (keyPath == "CyberArkUseMyAccountSettings") {
					EnableControls = !ConnectionModel.Credentials.CyberArkUseMyAccountSettings;
					return;
				}
			}

			base.ObserveValue(keyPath, observed, change, context);
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}
}
