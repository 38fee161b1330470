/*
 * Edits the Google Drive part of a connection entry. It binds the password, proxy port and proxy
 * password views to ConnectionModel.GoogleDrive, and keeps two key-value-observed values,
 * loginEnabled and accountStatus, in step with the model. AwakeFromNib sets up the bindings and
 * registers this controller as observer of CredentialSourceModeValue and RefreshToken;
 * ObserveValue recomputes the two values on change, and Dispose removes both registrations.
 * Validation builds a GoogleDriveClient, shows a login sheet to get an authorization code, then
 * calls Connect. The Connected handler writes the refresh token back to the model, which in turn
 * refreshes the status text through the observer.
 */
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using RemoteDesktopManager.AddOn;
using System;
using System.Text;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;
using Client.Scaffolds;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
	[EditorForTypeDescriptor(typeof(GoogleDriveConnectionTypeDescriptor))]
	[Register ("GoogleDriveConnectionSettingsViewController")]
	public partial class GoogleDriveConnectionSettingsViewController : BaseSettingsViewController
    {
        /// <summary>
        /// Backing store for the exported accountStatus text; it is written only through
        /// _accountStatus so that bound controls are notified.
        /// </summary>
        private string accountStatus;
        /// <summary>
        /// True only when the credential source mode is MySymon; the credential views bind their
        /// enabled and externalPasswordAlert state to it.
        /// </summary>
        private bool loginEnabled;
        /// <summary>
        /// Backing fields for the outlet properties near the end of the class;
        /// ReleaseDesignerOutlets disposes them and sets them to null.
        /// </summary>
        private PortSelectorView proxyPortSelector;
        private RDMPasswordView passwordView;
        private RDMPasswordView proxyPasswordView;

    	#region Ctors

		#region Constructors
		// Called when created from unmanaged code
		public GoogleDriveConnectionSettingsViewController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public GoogleDriveConnectionSettingsViewController (NSCoder coder) : base (coder)
		{
		}

		// Call to load from the XIB/NIB file
		public GoogleDriveConnectionSettingsViewController (IConnectionTypeDescriptor descriptor) : base (descriptor, "GoogleDriveConnectionSettingsViewController", NSBundle.MainBundle)
		{
		}

		#endregion

    	#endregion

		/// <summary>
		/// Narrows the base view to its concrete type; the cast throws InvalidCastException if the
		/// loaded view is of another type.
		/// </summary>
		public new GoogleDriveConnectionSettingsView View
		{
			get
			{
				return (GoogleDriveConnectionSettingsView)base.View;
			}
		}

        #region Properties

        /// <summary>
        /// Exported to Objective-C under the key accountStatus so the XIB can bind to it; the
        /// Will/DidChangeValue pair around the write makes bound labels refresh, since assigning
        /// the field alone sends no KVO notice.
        /// </summary>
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

        /// <summary>
        /// Same KVO pattern as _accountStatus, under the key loginEnabled.
        /// </summary>
        [Export("loginEnabled")]
        private bool _loginEnabled
        {
            get
            {
                return loginEnabled;
            }
            set
            {
                WillChangeValue("loginEnabled");
                loginEnabled = value;
                DidChangeValue("loginEnabled");
            }
        }
        #endregion

        #region AwakeFromNib, dealloc, DataBinding

        /// <summary>
        /// Runs after the XIB outlets are connected, which the bindings below rely on; the initial
        /// flag values are computed here because the observers added below report only later
        /// changes.
        /// </summary>
        public override void AwakeFromNib ()
		{
		    base.AwakeFromNib ();

			pvPassword.ShowOptionButton = true;
		    pvPassword.ShowToggleButton = true;
            // The text field edits the model's Password directly, while the view's own state comes
            // from the bindings that follow.
            pvPassword.TextField.Bind(new NSString("value"), ConnectionModel.GoogleDrive, "Password", ObjectHelper.NSDictionaryEmpty);
            pvPassword.Bind(new NSString("externalPasswordAlert"), this, "loginEnabled", ObjectHelper.NSDictionaryEmpty);  
            // The boolean is negated, so revealing the password is allowed only while
            // UseVerificationCodes is false.
            pvPassword.Bind(new NSString("allowToggleDisplayState"), ConnectionModel.GoogleDrive, "UseVerificationCodes", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
            pvPassword.Bind(new NSString("enabled"), this, "loginEnabled", ObjectHelper.NSDictionaryEmpty);                                                                   
            // The transformer turns RefreshToken into a boolean that is true when the token is
            // null or empty, so sensitive follows whether the account is still unvalidated.
            pvPassword.Bind(new NSString("sensitive"), ConnectionModel.GoogleDrive, "RefreshToken", NSDictionary.FromObjectAndKey(new IsNullOrEmptyTransformer(), AppkitConstants.NSValueTransformerBindingOption));

            psProxyPort.Bind(new NSString("value"), ConnectionModel.GoogleDrive, "ProxyPort", ObjectHelper.NSDictionaryEmpty);
            psProxyPort.Bind(new NSString("externalPasswordAlert"), this, "loginEnabled", ObjectHelper.NSDictionaryEmpty);  

            pvProxyPassword.ShowOptionButton = true;
            pvProxyPassword.ShowToggleButton = true;
            pvProxyPassword.TextField.Bind(new NSString("value"), ConnectionModel.GoogleDrive, "ProxyPassword", ObjectHelper.NSDictionaryEmpty);
            pvProxyPassword.Bind(new NSString("externalPasswordAlert"), this, "loginEnabled", ObjectHelper.NSDictionaryEmpty);

            // Computed here because the observer registered next uses only the New option and
            // sends no initial value; for example, a null CredentialSourceModeValue gives false.
            _loginEnabled = ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.MySymon;

            ConnectionModel.AddObserver(this, new NSString("CredentialSourceModeValue"), NSKeyValueObservingOptions.New, IntPtr.Zero);

            // Empty or null RefreshToken gives the not-validated message; otherwise the validated
            // message is formatted with UserName. ObserveValue repeats this same formula.
            _accountStatus = string.IsNullOrEmpty(ConnectionModel.GoogleDrive.RefreshToken) ? MsgResources.TheAccountNotValidatedYet : string.Format(MsgResources.TheAccountHasBeenValidatedShouldWorkProperly, ConnectionModel.GoogleDrive.UserName);
            ConnectionModel.GoogleDrive.AddObserver(this, new NSString("RefreshToken"), NSKeyValueObservingOptions.New, IntPtr.Zero);        
        }

        /// <summary>
        /// Handles the two registrations made in AwakeFromNib, and each matched case returns early.
        /// Any other object or key path falls through to the base implementation.
        /// </summary>
        public override void ObserveValue(NSString keyPath, NSObject observed, NSDictionary change, IntPtr context)
        {
            if (observed == ConnectionModel)
            {
                if (keyPath == new NSString("CredentialSourceModeValue"))
                {
                    // With the New option, the change dictionary carries the new value under
                    // NSKeyValueChangeNewKey; a null value or one that is not an EnumValueModel
                    // yields false.
                    var credentialSourceValue = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
                    _loginEnabled = credentialSourceValue != null && credentialSourceValue.Value == (int)CredentialSourceMode.MySymon;
                    return;
                }
            }

            if (observed == ConnectionModel.GoogleDrive)
            {
                if (keyPath == new NSString("RefreshToken"))
                {
                    // RefreshToken is changed by the Connected handler and by the clear button, so
                    // the status text follows both signing in and clearing.
                    _accountStatus = string.IsNullOrEmpty(ConnectionModel.GoogleDrive.RefreshToken) ? MsgResources.TheAccountNotValidatedYet : string.Format(MsgResources.TheAccountHasBeenValidatedShouldWorkProperly, ConnectionModel.GoogleDrive.UserName);
                    return;
                }
            }

            base.ObserveValue(keyPath, observed, change, context);
        }

        /// <summary>
        /// Removes the observers added in AwakeFromNib before base disposal, so the models hold no
        /// registration to this controller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ConnectionModel.RemoveObserver(this, new NSString("CredentialSourceModeValue"), IntPtr.Zero);
            ConnectionModel.GoogleDrive.RemoveObserver(this, new NSString("RefreshToken"), IntPtr.Zero);
            base.Dispose(disposing);
        }

        #endregion

        #region BaseViewController Override

        /// <summary>
        /// Returns false when the base check fails. It also returns false, after an alert, when
        /// LogToFile is on and LogPath is null or empty.
        /// </summary>
        public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
				return false;

			if (ConnectionModel.GoogleDrive.LogToFile)
			{
				if (string.IsNullOrEmpty(ConnectionModel.GoogleDrive.LogPath))
				{
					AlertHelper.ShowMessage(MsgResources.TheLogFilePathIsRequired);
					return false;
				}
			}

			return true;
		}

		#endregion

		#region Actions

		[Action("butBrowseLocalPathClick:")]
		private void ButBrowseLocalPathClick(NSObject sender)
		{
			// Only the first selected path is used; a null or empty selection leaves LocalPath
			// unchanged.
			DialogHelper.ShowOpenPanel(new string[0], false, false, true, false, string.Empty, (path) =>
			{
				if (path != null)
					if (path.Length > 0)
						ConnectionModel.GoogleDrive.LocalPath = path[0];
			});
		}

		[Action("butBrowseLogFileClick:")]
		private void ButBrowseLogFileClick(NSObject sender)
		{
			// Whatever result the save panel passes back goes straight into LogPath;
			// OnBeforeOKClick later rejects an empty value while LogToFile is on.
			DialogHelper.ShowSavePanel(FilterConsts.LOG_FILTER, string.Empty, true, true, (result) =>
			{
				ConnectionModel.GoogleDrive.LogPath = result;
			});
		}

		[Action("butClearValidationClick:")]
		private void ButClearValidationClick(NSObject sender)
		{
            // Replaces the client and empties RefreshToken; the RefreshToken observer then resets
            // the status text to the not-validated message.
            googleDriveAPI = new GoogleDriveClient();
            ConnectionModel.GoogleDrive.RefreshToken = string.Empty;
		}

		[Action("butValidateWithGoogleDriveClick:")]
		private void ButValidateWithGoogleDriveClick(NSObject sender)
		{
			ValidateWithGoogleDrive();
		}
		#endregion

        #region Google Drive login
        GoogleDriveClient googleDriveAPI;

		/// <summary>
		/// The login sheet is run and its Token read before the client is configured; Connect is
		/// called only when a non-blank authorization code came back, and the refresh token arrives
		/// through OnGoogleDriveAPIConnected.
		/// </summary>
		void ValidateWithGoogleDrive()
        {
            googleDriveAPI = new GoogleDriveClient();

            string authCode;
            string codeVerifier;

            // The client fills the 64-byte buffer, which is turned into a string with the platform
            // default encoding. That one string is given both to the client and to the login
            // sheet, so both ends of the exchange share the verifier.
            byte[] bf = new byte[64];
            googleDriveAPI.GenerateCodeVerifier(bf);
            codeVerifier = Encoding.Default.GetString(bf);
            googleDriveAPI.Auth_CodeVerifier = codeVerifier;

            string username;
            string password;

            // When loginEnabled is true, the stored user name and password are used. Otherwise the
            // credential service resolves them in Force mode from a clone of the connection rather
            // than the connection itself.
            if (_loginEnabled)
            {
                username = ConnectionModel.GoogleDrive.UserName;
                password = ConnectionModel.GoogleDrive.Password;
            }
            else
            {
                CredentialInfo credentialInfo = Kernel.CredentialTypeService.GetCredentialResolved(ConnectionModel.Connection.Clone(), ConnectionModel.ID.ToString(), CredentialRepositoryDestination.None, CredentialResolveMode.Force);
                username = credentialInfo.UserName;
                password = credentialInfo.Password;
            }

            // The third argument is true only when a user name is known; an empty or whitespace
            // name passes false.
            GoogleDriveLoginViewController gDriveLogin = new GoogleDriveLoginViewController(username, password, !string.IsNullOrWhiteSpace(username), codeVerifier);

            DialogResult result = DialogHelper.RunSheetForController(gDriveLogin);
            // Token is read regardless of the sheet's result; a null, empty or whitespace value
            // makes the code skip Connect below.
            authCode = gDriveLogin.Token;

            // Subscribed before Connect is called, so the handler is in place when the client
            // raises Connected.
            googleDriveAPI.Connected += OnGoogleDriveAPIConnected;
            googleDriveAPI.Host = APIHost.GoogleDrive;
            googleDriveAPI.Auth_RedirectUri = APIHost.GoogleDriveOauthRedirectURI;
            googleDriveAPI.Auth_AuthCode = authCode;
            googleDriveAPI.Auth_ClientId = APPKeyValues.GoogleDriveAppClientId;
            googleDriveAPI.Auth_ClientSecret = APPKeyValues.GoogleDriveAppClientSecret;

            // Proxy settings are copied only when UseProxy is set. The proxy type is read from
            // ConnectionModel.Connection and converted to the protocol enum, and the password is
            // converted to a secret string.
            if (ConnectionModel.GoogleDrive.UseProxy)
            {
                googleDriveAPI.ProxyHost = ConnectionModel.GoogleDrive.ProxyHost;
                googleDriveAPI.ProxyPort = ConnectionModel.GoogleDrive.ProxyPort;
                googleDriveAPI.ProxyType = ConnectionModel.Connection.GoogleDrive.ProxyType.ToProtocolsProxyType();
                googleDriveAPI.ProxyUser = ConnectionModel.GoogleDrive.ProxyUserName;
                googleDriveAPI.ProxyPassword = ConnectionModel.GoogleDrive.ProxyPassword.ToSecretString();
            }

            if (!string.IsNullOrWhiteSpace(googleDriveAPI.Auth_AuthCode))
            {
                CompletionCode code = googleDriveAPI.Connect();
            }
        }

        /// <summary>
        /// Writes the client's refresh token into the model through Kernel.UIService.Invoke, so the
        /// model change and the status update driven by the observer run through the UI service.
        /// The token in the model is then handed back to the client.
        /// </summary>
        void OnGoogleDriveAPIConnected(object sender, EventArgs e)
        {
            Kernel.UIService.Invoke(() => ConnectionModel.GoogleDrive.RefreshToken = googleDriveAPI.GetRefreshToken());
            googleDriveAPI.Auth_RefreshToken = ConnectionModel.GoogleDrive.RefreshToken;           
        }
        #endregion

        /// <summary>
        /// Outlet set from the XIB; AwakeFromNib binds it to ProxyPort.
        /// </summary>
        [Outlet]
        private PortSelectorView psProxyPort
        {
            get
            {
                return proxyPortSelector;
            }
            set
            {
                proxyPortSelector = value;
            }
        }

        [Outlet]
        private RDMPasswordView pvPassword
        {
            get
            {
                return passwordView;
            }
            set
            {
                passwordView = value;
            }
        }

        [Outlet]
        private RDMPasswordView pvProxyPassword
        {
            get
            {
                return proxyPasswordView;
            }
            set
            {
                proxyPasswordView = value;
            }
        }

        /// <summary>
        /// Disposes each outlet that is set and clears its reference, so a second call does
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (psProxyPort != null)
            {
                psProxyPort.Dispose();
                psProxyPort = null;
            }

            if (pvPassword != null)
            {
                pvPassword.Dispose();
                pvPassword = null;
            }

            if (pvProxyPassword != null)
            {
                pvProxyPassword.Dispose();
                pvProxyPassword = null;
            }
        }
    }
}
