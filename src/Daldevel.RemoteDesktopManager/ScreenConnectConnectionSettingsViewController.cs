/*
 * Backs a macOS settings sheet for a ScreenConnect connection. It validates credentials, the
 * session choice, the secure code and the invitation emails before OK is accepted, then blanks
 * fields that no longer apply. The session and group combo boxes are filled only when their
 * drop-downs open; each goes through GenerateLoginInfo and then LoadServerInformation, which
 * connects to the server and caches the result under a key built from the host, credential and
 * version fields. Four properties are exported for Key-Value Observing so bindings can follow
 * them, and observers on the connection model, registered in AwakeFromNib and removed in Dispose,
 * keep three of them current.
 */
using System;
using System.Windows.Forms;

using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;

using Daldevel.RemoteDesktopManager.Business;
using Client;
using Client.Controls;
using Client.Scaffolds;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ScreenConnectConnectionSettingsViewController"),EditorForTypeDescriptorAttribute(typeof(ScreenConnectConnectionTypeDescriptor))]
	public partial class ScreenConnectConnectionSettingsViewController : BaseSettingsViewController
	{
		/// <summary>
		/// Cached result of the last server connection. LoadServerInformation drops it whenever
		/// serverInfoKey no longer matches the current fields.
		/// </summary>
		private ScreenConnectServer serverInfo;
		/// <summary>
		/// Newline-joined snapshot of the fields that produced serverInfo; null until the first
		/// lookup, so the first call always connects.
		/// </summary>
		private string serverInfoKey;
		private bool extensionVersionSelected;
		private bool secureCodeSelected;
		/// <summary>
		/// Turned Red by LoadServerInformation when Host cannot be parsed as a URI and reset on
		/// success; CheckLoginValidation reads it as a failure flag.
		/// </summary>
		private NSColor hostColor = NSColor.LabelColor;
		/// <summary>
		/// Recomputed in AwakeFromNib and on each CredentialSourceMode change: true only for
		/// Inherit. When true the ScreenConnect UserName and Password are used; otherwise
		/// credentials are extracted from the connection.
		/// </summary>
		private bool loginEnabled = true;

		public ScreenConnectConnectionSettingsViewController (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public ScreenConnectConnectionSettingsViewController (NSCoder coder) : base (coder)
		{
		}

		/// <summary>
		/// Loads the nib named after this class from the main bundle.
		/// </summary>
		public ScreenConnectConnectionSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, nameof(ScreenConnectConnectionSettingsViewController), NSBundle.MainBundle) 
		{
		}

		[Outlet]
		private NSComboBox cbGroupNames { get; set; }

		[Outlet]
		private NSComboBox cbSessionNames { get; set; }

		[Outlet]
		private RDMPasswordView pvPassword { get; set; }

		private bool EmailAddressListValidation() 
		{
			if (!string.IsNullOrEmpty(ConnectionModel.ScreenConnect.InvitationEmail))
			{
				foreach (var email in ConnectionModel.ScreenConnect.InvitationEmail.Split(';'))
				{
					var emailStr = email.Trim();

					if (!string.IsNullOrEmpty(emailStr))
					{
						if (!ValidationHelper.IsValidEmail(emailStr))
						{
							Kernel.UIService.ShowErrorMessage(string.Format(Properties.MsgResources.TheEmailXIsNotValid, emailStr), false);
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Gate run before any drop-down contacts the server, so missing input gives one message
		/// instead of a failed connection. A null result from ExtractCredentials returns false
		/// without a message.
		/// </summary>
		private bool GenerateLoginInfo() 
		{
			CredentialInfo credentialInfo;

			if (LoginEnabled)
			{
				credentialInfo = new CredentialInfo();
				credentialInfo.UserName = this.ConnectionModel.ScreenConnect.UserName;
				credentialInfo.Password = this.ConnectionModel.ScreenConnect.Password;
			}
			else
			{
				credentialInfo = Kernel.ConnectionService.ExtractCredentials(this.ConnectionModel.Connection, true, true);
				if (credentialInfo == null)
				{
					return false;
				}
			}

			// Password may be empty when AlwaysAskForPassword is set, because
			// LoadServerInformation prompts for it.
			if (string.IsNullOrEmpty(ConnectionModel.ScreenConnect.Host) || string.IsNullOrEmpty(credentialInfo.UserName) || (!ConnectionModel.ScreenConnect.AlwaysAskForPassword && string.IsNullOrEmpty(credentialInfo.Password)))
			{
				Kernel.UIService.ShowMessage(Properties.MsgResources.HostUsernameAndPasswordAreRequired);
				return false;
			}

			return true;
		}

        /// <summary>
        /// Local checks run first (user name, password, session name), and only then is the server
        /// contacted, so simple omissions never trigger a connection or a password prompt.
        /// </summary>
        private bool CheckLoginValidation() 
        {
			if (LoginEnabled)
			{
				if (string.IsNullOrEmpty(this.ConnectionModel.ScreenConnect.UserName))
				{
					Kernel.UIService.ShowValidationMessage(Properties.MsgResources.UserNameIsRequired);
					return false;
				}
			}

			if (LoginEnabled)
			{
				if (string.IsNullOrEmpty(this.ConnectionModel.ScreenConnect.Password))
				{
					if (!ConnectionModel.ScreenConnect.AlwaysAskForPassword)
					{
						Kernel.UIService.ShowValidationMessage(Properties.MsgResources.PasswordIsRequired);
						return false;
					}
				}
			}

			// An empty session name is rejected only for a new connection; when editing, it
			// passes.
			if (string.IsNullOrEmpty(ConnectionModel.ScreenConnect.SessionMachineName))
			{
				if (ConnectionEditMode == ConnectionEditMode.NewConnection)
				{
					if (!ConnectionModel.ScreenConnect.AlwaysAskForSession)
					{
						Kernel.UIService.ShowValidationMessage(Properties.MsgResources.SessionNameIsRequired);
						return false;
					}
				}
			}

			// With the session asked at launch or credentials taken from elsewhere, no server
			// round trip is made and validation passes here.
			if (ConnectionModel.ScreenConnect.AlwaysAskForSession || !LoginEnabled)
			{
				return true;
			}

			var serverInfo = LoadServerInformation();
			// Red marks an unparseable host, which LoadServerInformation reports only through the
			// color; a null result also covers a cancelled prompt or a failed connection, whose
			// messages are already shown.
			if (HostColor == NSColor.Red)
			{
				return false;
			}

			if (serverInfo == null)
			{
				return false;
			}

			// Secure code and invitation email are checked only for servers above version 2, and
			// only when a session will be auto-created: AutoCreateSession on, no prompt for the
			// session and the name not used as a filter.
			if (serverInfo.ServerVersion > 2)
			{
				var createsSession = ConnectionModel.ScreenConnect.AutoCreateSession && !ConnectionModel.ScreenConnect.AlwaysAskForSession && !ConnectionModel.ScreenConnect.SessionNameAsFilter;

				if (createsSession)
				{
					if (ConnectionModel.ScreenConnect.SessionTypeValue.Value == (int)SessionType.Private)
					{
						if (string.IsNullOrEmpty(ConnectionModel.ScreenConnect.SecureCode))
						{
							Kernel.UIService.ShowValidationMessage(Properties.MsgResources.ASecureCodeIsRequired);
							return false;
						}
					}
				}

				if (createsSession)
				{
					if (ConnectionModel.ScreenConnect.SessionTypeValue.Value == (int)SessionType.Invitation)
					{
						if (string.IsNullOrEmpty(ConnectionModel.ScreenConnect.InvitationEmail))
						{
							Kernel.UIService.ShowValidationMessage(Properties.MsgResources.AnInvitationEmailIsRequired);
							return false;
						}
					}
				}
			}

			return true;
        }

        private ScreenConnectServer LoadServerInformation() 
        {
			//to guarantee a friendly URL in case someone copy and paste one with a different format
			try
			{
				var uri = new Uri(ConnectionModel.ScreenConnect.Host);
				var uriStr = $"{uri.Scheme}://{uri.Authority}";

				if (uriStr.ToUpper() != ConnectionModel.ScreenConnect.Host.ToUpper())
                {

					if (!Kernel.UIService.ShowConfirmationMessage(Properties.MsgResources.ThisScreenConnectURLIsNotStandardDoYouWantToKeepIt, false, System.Windows.Forms.MessageBoxIcon.Question))
					{
						ConnectionModel.ScreenConnect.Host = uriStr;
					}
                }
                HostColor = NSColor.LabelColor;
            }
            catch (Exception) 
            {
                HostColor = NSColor.Red;
                return null;
            }

            // Any change to host, user name, password, LoginEnabled, credential connection ID,
            // one-time password, password prompting or version invalidates the cache, forcing a
            // fresh connection below.
            var currentServerInfoKey = string.Join("\n", ConnectionModel.ScreenConnect.Host, ConnectionModel.ScreenConnect.UserName, ConnectionModel.ScreenConnect.Password, LoginEnabled, ConnectionModel.Connection.CredentialConnectionID, ConnectionModel.ScreenConnect.UseOneTimePassword, ConnectionModel.ScreenConnect.AlwaysAskForPassword, ConnectionModel.ScreenConnect.VersionValue.Value);
            if (currentServerInfoKey != serverInfoKey)
            {
                serverInfo = null;
                serverInfoKey = currentServerInfoKey;
            }

            // Only an empty cache leads to credential lookup, prompting and connecting; a cache
            // hit returns at once.
            if (serverInfo == null)
			{

				var userName = string.Empty;
				var userPassword = string.Empty;

				if (LoginEnabled)
				{
					userName = this.ConnectionModel.ScreenConnect.UserName;
					userPassword = this.ConnectionModel.ScreenConnect.Password;
				}
				else
				{
					var credentialInfo = Kernel.ConnectionService.ExtractCredentials(this.ConnectionModel.Connection, true, true);
					if (credentialInfo == null)
					{
						return null;
					}

					userName = credentialInfo.UserName;
					userPassword = credentialInfo.Password;
				}

                // The prompt overrides the credentials gathered above and appears on every
                // uncached lookup; cancelling returns null and leaves the cache empty.
                if (ConnectionModel.ScreenConnect.AlwaysAskForPassword)
                {
                    var loginController = new ScreenConnectLoginViewController(false);
                    loginController.LoginName = this.ConnectionModel.ScreenConnect.UserName;
                                       
                    if (DialogHelper.RunSheetForController(loginController) != DialogResult.OK)
                    {
                        return null;
                    }

                    userName = loginController.LoginName;
                    userPassword = loginController.Password;
                }

                // The result goes straight into the cache field; a null result leaves it empty, so
                // the next call retries.
                serverInfo = ScreenConnectHelper.ConnectServer(ConnectionModel.ScreenConnect.Host, userName, userPassword, ConnectionModel.ScreenConnect.UseOneTimePassword, (ScreenConnectVersion)ConnectionModel.ScreenConnect.VersionValue.Value);

				if (serverInfo == null)
				{
                    Kernel.UIService.ShowErrorMessage(Properties.MsgResources.UnableToConnectToTheServerPleaseVerifyHostUserNameAndPassword, false);
					return null;
				}

				// Version 0 is reported as connected but without server information.
				if (serverInfo.ServerVersion == 0)
				{
					Kernel.UIService.ShowErrorMessage(Properties.MsgResources.ServerConnectedSuccessfullyButUnableToRetrieveServerInformations, false);
					return null;
				}
            }
            return serverInfo;
        }

        /// <summary>
        /// The box is cleared first, so any early return leaves it empty rather than showing stale
        /// names. Version 5 or later needs extension mode and one filtered query; older servers
        /// query "Default", "Custom Sessions" (only above version 2) and "Guest Sessions" in turn.
        /// </summary>
        private void LoadSessionMachineNameList() 
        {
			cbSessionNames.RemoveAll();

			var serverInfo = LoadServerInformation();
			if (serverInfo == null)
			{
				return;
			}
			// Extension mode means the connection forces version 5/6, or it is set to Auto while
			// the global option forces 5/6; the same formula feeds ExtensionVersionSelected.
			var isAdvancedMode = ConnectionModel.ScreenConnect.VersionValue.Value == (long)ScreenConnectVersion.ForceVersion5Or6
								|| (Kernel.OptionService.ScreenConnectVersion == ScreenConnectVersion.ForceVersion5Or6 && ConnectionModel.ScreenConnect.VersionValue.Value == (long)ScreenConnectVersion.Auto);

            if (serverInfo.ServerVersion >= 5)
			{
                if (!isAdvancedMode)
                {
                    Kernel.UIService.ShowErrorMessage(Properties.MsgResources.PleaseMakeSureToChooseTheExtensionVersion, false);
                    return;
                }

				var foundSessions = ScreenConnectHelper.GetSessionsListV5(serverInfo, string.Empty, this.ConnectionModel.ScreenConnect.GroupFilter, false, ScreenConnectHelper.GetUserDisplayName(ConnectionModel.Connection.ScreenConnect.UserDisplayName));

				foreach (var session in foundSessions)
				{
					
					if (session != null)
					{
						if (!string.IsNullOrEmpty(session.SessionName))
						{
							cbSessionNames.Add((NSString)session.SessionName);
						}
					}
				}
			}
			else
			{
				var foundSessions = ScreenConnectHelper.GetSessionsList(serverInfo, "Default");

				// A null category ends loading; names already added from earlier categories stay
				// in the box.
				if (foundSessions == null)
				{
					return;
				}

				foreach (var session in foundSessions)
				{
					if (session != null)
					{
						if (!string.IsNullOrEmpty(session.SessionName))
						{
							cbSessionNames.Add((NSString)session.SessionName);
						}
					}
				}

				if (serverInfo.ServerVersion > 2)
				{
					foundSessions = ScreenConnectHelper.GetSessionsList(serverInfo, "Custom Sessions");

					if (foundSessions == null)
					{
						return;
					}

					foreach (var session in foundSessions)
					{
						if (session != null)
						{
							if (!string.IsNullOrEmpty(session.SessionName))
							{
								cbSessionNames.Add((NSString)session.SessionName);
							}
						}
					}
				}

				foundSessions = ScreenConnectHelper.GetSessionsList(serverInfo, "Guest Sessions");

				if (foundSessions == null)
				{
					return;
				}

				foreach (var session in foundSessions)
				{
					if (session != null)
					{
						if (!string.IsNullOrEmpty(session.SessionName))
						{
							cbSessionNames.Add((NSString)session.SessionName);
						}
					}
				}
			}
        }

        /// <summary>
        /// The version check comes before the extension-mode check, so servers older than 5 get the
        /// version message whatever the mode.
        /// </summary>
        private void LoadGroupList() 
        {
			cbGroupNames.RemoveAll();

			var serverInfo = LoadServerInformation();
			if (serverInfo == null)
			{
				return;
			}
			var isAdvancedMode = ConnectionModel.ScreenConnect.VersionValue.Value == (long)ScreenConnectVersion.ForceVersion5Or6
                                || (Kernel.OptionService.ScreenConnectVersion == ScreenConnectVersion.ForceVersion5Or6 && ConnectionModel.ScreenConnect.VersionValue.Value == (long)ScreenConnectVersion.Auto);

			if (serverInfo.ServerVersion < 5)
			{
				Kernel.UIService.ShowErrorMessage(Properties.MsgResources.ThisIsOnlySupportedWithScreenConnectVersion5OrLater, false);
				return;
			}

			if(!isAdvancedMode) 
			{
				Kernel.UIService.ShowErrorMessage(Properties.MsgResources.PleaseMakeSureToChooseTheExtensionVersion, false);
				return;
			}

			var groups = ScreenConnectHelper.GetGroupsListV5(serverInfo);

			foreach (var group in groups)
			{
				if (!string.IsNullOrEmpty(group))
				{
					cbGroupNames.Add((NSString)group);
				}
			}
        }

        #region Properties
		/// <summary>
		/// Casts the base view to the concrete view type loaded from the nib.
		/// </summary>
		public ScreenConnectConnectionSettingsView View
		{
			get
			{
                return (ScreenConnectConnectionSettingsView)base.View;
			}
		}

        /// <summary>
        /// The setter brackets the assignment with WillChangeValue and DidChangeValue so bound
        /// controls update; writing the backing field directly would not notify them.
        /// </summary>
        [Export("extensionVersionSelected")]
        private bool ExtensionVersionSelected
        {
            get { return extensionVersionSelected; }
            set
            {
                WillChangeValue("extensionVersionSelected");
                extensionVersionSelected = value;
                DidChangeValue("extensionVersionSelected");
            }
        }


        /// <summary>
        /// Exported so a binding can follow the host color.
        /// </summary>
        [Export("hostColor")]
        private NSColor HostColor
        {
            get { return hostColor; }
            set
            {
                WillChangeValue("hostColor");
                hostColor = value;
                DidChangeValue("hostColor");
            }
        }

        /// <summary>
        /// Bound to the password view's enabledForOption in AwakeFromNib.
        /// </summary>
        [Export("loginEnabled")]
        private bool LoginEnabled
        {
            get { return loginEnabled; }
            set
            {
                WillChangeValue("loginEnabled");
                loginEnabled = value;
                DidChangeValue("loginEnabled");
            }
        }

        /// <summary>
        /// Bound to the password field's selectable state in AwakeFromNib.
        /// </summary>
        [Export("secureCodeSelected")]
        private bool SecureCodeSelected
        {
            get { return secureCodeSelected; }
            set
            {
                WillChangeValue("secureCodeSelected");
                secureCodeSelected = value;
                DidChangeValue("secureCodeSelected");
            }
        }
		#endregion

		#region Events Handling
		/// <summary>
		/// Wires the drop-down handlers and password bindings, then registers observers; each
		/// initial value is computed by hand because NSKeyValueObservingOptions.New only reports
		/// later changes.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			cbSessionNames.WillPopUp += BoxBoxSessionNameWillPopUp;
            cbGroupNames.WillPopUp += ComboBoxGroupFilterWillPopUp;

			// Option and toggle buttons appear only when the sheet is both editable and enabled.
			pvPassword.ShowOptionButton = IsEditable && EnableSettings;
			pvPassword.ShowToggleButton = IsEditable && EnableSettings;
            pvPassword.TextField.Bind(new NSString("editable"), ConnectionModel.ScreenConnect, "UseCustomCredentials", ObjectHelper.NSDictionaryEmpty);
			// Hidden is bound to the negated UseCustomCredentials, so the password view shows only
			// when custom credentials are on.
			pvPassword.Bind(new NSString("hidden"), ConnectionModel.ScreenConnect, "UseCustomCredentials", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
            pvPassword.Bind(new NSString("enabledForOption"), this, "loginEnabled", ObjectHelper.NSDictionaryEmpty);
            pvPassword.TextField.Bind(new NSString("selectable"), this, "secureCodeSelected", ObjectHelper.NSDictionaryEmpty);
            pvPassword.Bind(new NSString("showOptionButton"), ConnectionModel, "PasswordPassedToExternalToolValue", ObjectHelper.NSDictionaryEmpty);

			ConnectionModel.AddObserver(this, new NSString("CredentialSourceMode"), NSKeyValueObservingOptions.New, IntPtr.Zero);
			// A null CredentialSourceModeValue yields false, as in ObserveValue.
			LoginEnabled = ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.Inherit;

			ConnectionModel.ScreenConnect.AddObserver(this, new NSString("SessionType"), NSKeyValueObservingOptions.New, IntPtr.Zero);
			SecureCodeSelected = ConnectionModel.ScreenConnect.SessionTypeValue.Value == (int)SessionType.Private;

			ConnectionModel.ScreenConnect.AddObserver(this, new NSString("Version"), NSKeyValueObservingOptions.New, IntPtr.Zero);
			ExtensionVersionSelected = ConnectionModel.ScreenConnect.VersionValue.Value == (long)ScreenConnectVersion.ForceVersion5Or6 || (Kernel.OptionService.ScreenConnectVersion == ScreenConnectVersion.ForceVersion5Or6 && ConnectionModel.ScreenConnect.VersionValue.Value == (long)ScreenConnectVersion.Auto);

		}

		/// <summary>
		/// Removes the three observers added in AwakeFromNib before base disposal; the key paths
		/// must match the registrations exactly.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			ConnectionModel.RemoveObserver(this, "CredentialSourceMode", IntPtr.Zero);
			ConnectionModel.ScreenConnect.RemoveObserver(this, "SessionType", IntPtr.Zero);
			ConnectionModel.ScreenConnect.RemoveObserver(this, "Version", IntPtr.Zero);
	        base.Dispose (disposing);
		}

		/// <summary>
		/// Dispatches on both the observed object and the key path. The new value is read as an
		/// EnumValueModel; a missing or other-typed value gives false. Anything unmatched goes to
		/// the base class.
		/// </summary>
		public override void ObserveValue(NSString keyPath, NSObject control, NSDictionary change, IntPtr context)
		{
			if (control == ConnectionModel && (string)keyPath == "CredentialSourceMode")
			{
				var credentialSourceMode = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
				LoginEnabled = credentialSourceMode != null && credentialSourceMode.Value == (int)CredentialSourceMode.Inherit;
			}
			else if (control == ConnectionModel.ScreenConnect && (string)keyPath == "SessionType")
			{
				var sessionType = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
				SecureCodeSelected = sessionType != null && sessionType.Value == (int)SessionType.Private;
			}
			else if (control == ConnectionModel.ScreenConnect && (string)keyPath == "Version")
			{
				var version = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
				ExtensionVersionSelected = version != null && (version.Value == (long)ScreenConnectVersion.ForceVersion5Or6 || (Kernel.OptionService.ScreenConnectVersion == ScreenConnectVersion.ForceVersion5Or6 && version.Value == (long)ScreenConnectVersion.Auto));
			}
			else
			{
                base.ObserveValue(keyPath, control, change, context);
			}
		}
		#endregion

		#region Events Functions
		/// <summary>
		/// Every validation runs before any field is blanked, so a rejected OK leaves the model
		/// untouched; CheckLoginValidation may contact the server or prompt for a password.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

            if (!CheckLoginValidation()) 
			{
                return false;
            }

            if (!EmailAddressListValidation())
			{
				return false;
			}

			// Prompting for the session at launch discards the stored session name and formatted
			// invitation email.
			if (ConnectionModel.ScreenConnect.AlwaysAskForSession)
			{
				this.ConnectionModel.ScreenConnect.SessionMachineName = string.Empty;
                this.ConnectionModel.ScreenConnect.InvitationEmailFormatted = string.Empty;
			}

            if (!LoginEnabled)
			{
                this.ConnectionModel.ScreenConnect.UserName = string.Empty;
			}

			// The password is kept only when the model's own credentials are used and it is not
			// asked at launch.
			if (!LoginEnabled || ConnectionModel.ScreenConnect.AlwaysAskForPassword)
			{
				this.ConnectionModel.ScreenConnect.Password = string.Empty;
			}

			// The exact negation of the createsSession condition in CheckLoginValidation: the
			// secure code survives only when a session will be auto-created.
			if (!ConnectionModel.ScreenConnect.AutoCreateSession || ConnectionModel.ScreenConnect.AlwaysAskForSession || ConnectionModel.ScreenConnect.SessionNameAsFilter)
			{
				this.ConnectionModel.ScreenConnect.SecureCode = string.Empty;
			}

            // The group filter applies only in extension mode, so it is dropped otherwise.
            if (!ExtensionVersionSelected)
			{
				this.ConnectionModel.ScreenConnect.GroupFilter = string.Empty;
			}

			return true;
		}

		/// <summary>
		/// Fires when the session drop-down opens; a failed GenerateLoginInfo leaves the list
		/// unchanged, since the load only starts after that check.
		/// </summary>
		private void BoxBoxSessionNameWillPopUp(object sender, EventArgs e)
		{
            if (GenerateLoginInfo())
			{
                LoadSessionMachineNameList();
			}
		}

		/// <summary>
		/// Same gating as the session drop-down, for the group list.
		/// </summary>
		private void ComboBoxGroupFilterWillPopUp(object sender, EventArgs e)
		{
			if (GenerateLoginInfo())
			{
				LoadGroupList();
			}
		}

        /// <summary>
        /// Null checks let this run more than once; each outlet is disposed, then set to null.
        /// </summary>
        private void ClearController()
        {
			if (pvPassword != null)
			{
				pvPassword.Dispose();
				pvPassword = null;
			}

			if (cbSessionNames != null)
			{
				cbSessionNames.Dispose();
				cbSessionNames = null;
			}

			if (cbGroupNames != null)
			{
				cbGroupNames.Dispose();
				cbGroupNames = null;
			}
        }
		#endregion
	}
}
