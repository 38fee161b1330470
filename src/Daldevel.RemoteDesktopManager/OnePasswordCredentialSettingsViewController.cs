/*
 * Backs the 1Password credential settings panel: AwakeFromNib binds the password, web password and
 * secret key fields to the connection's credentials through Cocoa bindings, picks the initial
 * host-mode tab and starts a key-value observer that re-selects that tab whenever the host mode
 * changes. The browse actions fill credential fields from a chosen .1pif file, a local keychain
 * entry, or a web account vault. OnBeforeOKClick validates the chosen 1Password mode and blanks
 * fields that mode does not use before the dialog is accepted.
 */
using AppKit;
using Client;
using Client.Controls;
using Core;
using Daldevel;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using OnePassword;
using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
	public partial class OnePasswordCredentialSettingsViewController : BaseSettingsViewController
	{
		/// <summary>
		/// Holds the key-value observation started in AwakeFromNib for the lifetime of the
		/// controller.
		/// </summary>
		private readonly ObservingHandler observingHandler = new ObservingHandler();

		#region Implicit Constructor
		#pragma warning disable CS1591

		public OnePasswordCredentialSettingsViewController (nint handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public OnePasswordCredentialSettingsViewController(NSCoder coder)
			: base(coder)
		{
		}
		#pragma warning restore CS1591
		#endregion

		#region Explicit Constructor

		/// <summary>
		/// Loads the nib named after this class from the main bundle and passes the descriptor to
		/// the base settings controller.
		/// </summary>
		public OnePasswordCredentialSettingsViewController(IConnectionTypeDescriptor descriptor)
			: base (descriptor, "OnePasswordCredentialSettingsViewController", NSBundle.MainBundle)
		{
		}

		/// <summary>
		/// Hides the base View with a typed cast, which throws InvalidCastException if the nib's
		/// root view is of another class.
		/// </summary>
		public OnePasswordCredentialSettingsView View
		{
			get { return (OnePasswordCredentialSettingsView) base.View; }
		}
		#endregion

		/// <summary>
		/// Exported under the key "isDevelopment" so that nib bindings can read it by key path.
		/// </summary>
		[Export("isDevelopment")]
		private bool IsDevelopmentComputer
		{
			get { return Kernel.SystemService.IsDevelopmentComputer; }
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.pvPassword.ShowOptionButton = true;
			this.pvPassword.ShowToggleButton = true;

			this.pvWebPassword.ShowOptionButton = true;
			this.pvWebPassword.ShowToggleButton = true;

			this.pvSecretKey.ShowOptionButton = false;
			this.pvSecretKey.ShowToggleButton = true;

			// ContinuouslyUpdatesValue pushes each keystroke into OnePasswordDatabasePassword
			// rather than waiting for editing to end.
			this.pvPassword.TextField.Bind("Value",
				 ConnectionModel.Credentials,
				 "OnePasswordDatabasePassword",
				 new NSObjectExtensions.BindingOptions { ContinuouslyUpdatesValue = true }
			);

			this.pvPassword.TextField.Bind("String",
				 this,
				 "Connection.OnePasswordContinouslyUpdateValueString",
				 null);

			// The negate transformer inverts the flag: the password view is hidden while
			// OnePasswordAlwaysPromptForPassword is false and shown while it is true.
			this.pvPassword.Bind("Hidden",
				  ConnectionModel.Credentials,
				  "OnePasswordAlwaysPromptForPassword",
				  new NSObjectExtensions.BindingOptions { ValueTransformerName = AppkitConstants.NSNegateBooleanTransformerName }
			);

			this.pvPassword.Bind("Enabled",
				  this,
				  "Connection.OnePasswordAlwaysPromptForPasswordEnabled",
				  null
			);

			this.pvPassword.Bind("IsReadOnly",
				  this.ConnectionModel,
				  "IsReadOnly",
				  null
			);

			// Binds to the same OnePasswordDatabasePassword key as pvPassword, but without
			// continuous updates.
			this.pvWebPassword.TextField.Bind(
				 "Value",
				 ConnectionModel.Credentials,
				 "OnePasswordDatabasePassword",
				 null);

			this.pvWebPassword.TextField.Bind("Hidden",
				  ConnectionModel.Credentials,
				  "OnePasswordAlwaysPromptForPassword",
				  new NSObjectExtensions.BindingOptions { ValueTransformerName = AppkitConstants.NSNegateBooleanTransformerName }
			);

			// Enabled is the negation of OnePasswordWebUrlEnabled.
			this.pvWebPassword.TextField.Bind("Enabled",
				  ConnectionModel.Credentials,
				  "OnePasswordWebUrlEnabled",
				  new NSObjectExtensions.BindingOptions { ValueTransformerName = AppkitConstants.NSNegateBooleanTransformerName }
			);

			this.pvSecretKey.TextField.Bind("Value",
				 ConnectionModel.Credentials,
				 "OnePasswordSecretKey",
				 new NSObjectExtensions.BindingOptions { ContinuouslyUpdatesValue = true }
			);

			// Hidden is the negation of OnePasswordWebUrlEnabled, so the secret key field shows
			// only while that flag is true.
			this.pvSecretKey.TextField.Bind("Hidden",
				  ConnectionModel.Credentials,
				  "OnePasswordWebUrlEnabled",
				  new NSObjectExtensions.BindingOptions { ValueTransformerName = AppkitConstants.NSNegateBooleanTransformerName }
			);

			// New connections are put in Web mode before the observer is registered and before the
			// initial tab selection below.
			if (this.IsNew)
			{
				this.ConnectionModel.Credentials.SetOnePasswordMode(OnePasswordModeType.Web);
			}

			// The callback ignores the change dictionary and re-reads the host mode from
			// Connection.Credentials, selecting tab 1 for WebBrowserHost and tab 0 for every other
			// mode.
			this.observingHandler.StartObserving(ConnectionModel.Credentials, "OnePasswordHostMode", NSKeyValueObservingOptions.New, delegate(string keyPath, NSObject ofObject, NSDictionary change)
			{
				nint selectedTabIndex = 0;
				if (ConnectionModel.Connection.Credentials.OnePasswordWebHostMode == OnePasswordWebHostMode.WebBrowserHost)
				{
					selectedTabIndex = 1;
				}

				NSTabViewItem tabItem = this.tvHostMode.Item(selectedTabIndex);
				this.tvHostMode.Select(tabItem); // Select it
			});

			// The observer is registered with the New option only, so it does not fire once at
			// registration and the tab must be selected here; OnePasswordHost maps to tab 0 and
			// any other mode to tab 1.
			NSTabViewItem selectedItem;
			if (ConnectionModel.Connection.Credentials.OnePasswordWebHostMode == OnePasswordWebHostMode.OnePasswordHost)
			{
				selectedItem = this.tvHostMode.Item(0);
			}
			else
			{
				selectedItem = this.tvHostMode.Item(1);
			}
			this.tvHostMode.Select(selectedItem);
		}

		/// <summary>
		/// Returning false keeps the dialog open; base validation runs first, and credential types
		/// other than OnePassword are accepted unchanged.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			if (this.ConnectionModel.Connection.Credentials.CredentialType != CredentialResolverConnectionType.OnePassword)
			{
				return true;
			}

			// Modes other than the three cases below are accepted without any changes.
			switch (ConnectionModel.Connection.Credentials.OnePasswordMode)
			{
				// Custom mode blanks the file database, its password and the selected entry's name
				// and UUID.
				case OnePasswordModeType.Custom:
					this.ConnectionModel.Connection.Credentials.OnePasswordDatabase = string.Empty;
					this.ConnectionModel.Connection.Credentials.OnePasswordDatabasePassword = string.Empty;
					this.ConnectionModel.Connection.Credentials.OnePasswordName = string.Empty;
					this.ConnectionModel.Connection.Credentials.OnePasswordUuid = string.Empty;
					break;

				case OnePasswordModeType.Login:
					// Both Login checks are skipped when the connection is opened read-only.
					if (base.ConnectionEditMode != ConnectionEditMode.Readonly)
					{
						if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.OnePasswordDatabase))
						{
							Kernel.UIService.ShowValidationMessage(MsgResources.RequiredOnePasswordDatabaseName);
							return false;
						}
					}

					if (base.ConnectionEditMode != ConnectionEditMode.Readonly)
					{
						// A missing entry UUID is an error only when the user is not prompted for
						// the credential at connect time.
						if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.OnePasswordUuid))
						{
							if (!this.ConnectionModel.Credentials.PromptForCredential)
							{
								Kernel.UIService.ShowValidationMessage(MsgResources.RequiredOnePasswordEntryName);
								return false;
							}
						}
					}

					// With always-prompt on, any stored database password is discarded instead of
					// being saved.
					if (this.ConnectionModel.Credentials.OnePasswordAlwaysPromptForPassword)
					{
						this.ConnectionModel.Credentials.OnePasswordDatabasePassword = string.Empty;
					}

					// When prompting for the credential, the preselected entry is cleared so
					// nothing is stored for it.
					if (this.ConnectionModel.Credentials.PromptForCredential)
					{
						this.ConnectionModel.Credentials.OnePasswordName = string.Empty;
						this.ConnectionModel.Credentials.OnePasswordUuid = string.Empty;
					}
					// Login and Web modes both clear LastPassName and reset WebFillerPort and
					// WebBrowserApplication to the same fixed values.
					this.ConnectionModel.Connection.Credentials.LastPassName = string.Empty;

					this.ConnectionModel.Connection.Credentials.WebFillerPort = 9999;
					this.ConnectionModel.Connection.Credentials.WebBrowserApplication = WebBrowserApplication.Undefined;
					break;

				case OnePasswordModeType.Web:
					// A UUID is generated only when none is stored, so an existing one, for
					// example one created by butBrowseVaultsClick, is kept.
					if (string.IsNullOrEmpty(this.ConnectionModel.Connection.Credentials.OnePasswordUuid))
					{
						this.ConnectionModel.Connection.Credentials.OnePasswordUuid = OnePassword.Client.GenerateRandomUuid();
					}

					if (this.ConnectionModel.Connection.Credentials.PromptForCredential)
					{
						this.ConnectionModel.Connection.Credentials.OnePasswordAccountName = string.Empty;
						this.ConnectionModel.Connection.Credentials.OnePasswordAccountId = string.Empty;
					}

					// Using the account-wide settings blanks the per-connection username, password
					// and secret key and turns always-prompt off.
					if (ConnectionModel.Credentials.OnePasswordUseMyAccountSettings)
					{
						this.ConnectionModel.Credentials.OnePasswordUsername = string.Empty;
						this.ConnectionModel.Credentials.OnePasswordDatabasePassword = string.Empty;
						this.ConnectionModel.Credentials.OnePasswordSecretKey = string.Empty;
						this.ConnectionModel.Credentials.OnePasswordAlwaysPromptForPassword = false;
					}

					// The custom URL is needed only in WebBrowserHost mode, so OnePasswordHost
					// mode discards it.
					if (ConnectionModel.Connection.Credentials.OnePasswordWebHostMode == OnePasswordWebHostMode.OnePasswordHost)
					{
						this.ConnectionModel.Credentials.OnePasswordWebUrl = string.Empty;
					}
					this.ConnectionModel.Connection.Credentials.LastPassName = string.Empty;

					this.ConnectionModel.Connection.Credentials.WebFillerPort = 9999;
					this.ConnectionModel.Connection.Credentials.WebBrowserApplication = WebBrowserApplication.Undefined;
					break;
			}

			return true;
		}

		#region Action

		/// <summary>
		/// The open panel is limited to the "1pif" extension; a null or empty result leaves the
		/// database path unchanged, and only the first file is used.
		/// </summary>
		partial void butBrowseDatabaseClick(Foundation.NSObject sender)
		{
			DialogHelper.ShowOpenPanel(new[] { "1pif" }, false, delegate (string[] files)
			{
				if (ArrayUtils.IsNullOrEmpty(files))
				{
					return;
				}

				this.ConnectionModel.Credentials.OnePasswordDatabase = files[0];
			}, true);
		}

		partial void butBrowseKeyItemClick(Foundation.NSObject sender)
		{
			var db = this.ConnectionModel.Credentials.OnePasswordDatabase;

			Keychain key;
			// The keychain is opened without a password when always-prompt is on or no password is
			// stored, and with the stored password otherwise.
			if (this.ConnectionModel.Credentials.OnePasswordAlwaysPromptForPassword || string.IsNullOrEmpty(this.ConnectionModel.Credentials.OnePasswordDatabasePassword))
			{
				key = Kernel.OnePasswordService.GetKeyChain(db);
			}
			else
			{
				key = Kernel.OnePasswordService.GetKeyChain(db, this.ConnectionModel.Credentials.OnePasswordDatabasePassword);
			}

			// A null keychain or a canceled selection leaves the entry name and UUID unchanged.
			if (key == null)
			{
				return;
			}

			var result = Kernel.UIService.ShowSelectOnePasswordEntry(db, key);

			if (result.Canceled)
			{
				return;
			}

			this.ConnectionModel.Credentials.OnePasswordName = result.Name;
			this.ConnectionModel.Credentials.OnePasswordUuid = result.UuId;
		}

		/// <summary>
		/// Gathers the username, password and secret key, initializes OnePasswordManager for the
		/// selected host mode, then lets the user pick an account from its vaults.
		/// </summary>
		partial void butBrowseVaultsClick(Foundation.NSObject sender)
		{
			string username;
			string password;
			string secret;

			if (ConnectionModel.Credentials.OnePasswordUseMyAccountSettings)
			{
				// If any of the three account-wide values is empty, the account settings dialog is
				// shown, and a false result aborts the browse; the values are read again
				// afterwards.
				if (string.IsNullOrEmpty(DataSourceManager.UserSettings.OnePasswordUsername) ||
					string.IsNullOrEmpty(DataSourceManager.UserSettings.OnePasswordPassword) ||
					string.IsNullOrEmpty(DataSourceManager.UserSettings.OnePasswordSecretKey))
				{
					if (!Kernel.UIService.ShowOnePasswordMyAccountSettings())
					{
						return;
					}
				}

				username = DataSourceManager.UserSettings.OnePasswordUsername;
				password = DataSourceManager.UserSettings.OnePasswordPassword;
				secret = DataSourceManager.UserSettings.OnePasswordSecretKey;
			}
			else
			{
				username = this.ConnectionModel.Connection.Credentials.OnePasswordUsername;
				secret = this.ConnectionModel.Connection.Credentials.OnePasswordSecretKey;

				// With always-prompt on, the password is requested for this browse only and is not
				// written to the credentials.
				if (this.ConnectionModel.Connection.Credentials.OnePasswordAlwaysPromptForPassword)
				{
					password = Kernel.UIService.ShowLoginPassword(
						UIResources.FrmOnePasswordPassword_WizardTitle,
						Managers.ImageResources.CredentialOnePasswordLarge
					);
				}
				else
				{
					password = this.ConnectionModel.Connection.Credentials.OnePasswordDatabasePassword;
				}
			}

			var endpoint = this.ConnectionModel.Connection.Credentials.OnePasswordWebEndpoint;
			var uuid = this.ConnectionModel.Connection.Credentials.OnePasswordUuid;

			// A blank or whitespace UUID is replaced by a new one and saved, so later browses and
			// OnBeforeOKClick reuse the same value.
			if (string.IsNullOrWhiteSpace(this.ConnectionModel.Connection.Credentials.OnePasswordUuid))
			{
				uuid = OnePassword.Client.GenerateRandomUuid();
				this.ConnectionModel.Connection.Credentials.OnePasswordUuid = uuid;
			}

			// OnePasswordHost authenticates against OnePasswordWebEndpoint, while WebBrowserHost
			// requires OnePasswordWebUrl and passes it as the endpoint; any other mode skips
			// Initialize.
			switch (this.ConnectionModel.Connection.Credentials.OnePasswordWebHostMode)
			{
				case OnePasswordWebHostMode.OnePasswordHost:
					if (!Managers.OnePasswordManager.Initialize(username, password, secret, uuid, endpoint))
					{
						var errReopenSettings = Kernel.UIService.ShowErrorMessage(
							string.Format(
								MsgResources.UnableToRetrieveXCredentials,
								BusinessResources.CredentialResolverConnectionType_OnePassword
							), showCancelButton: false
						);

						return;
					}

					break;

				case OnePasswordWebHostMode.WebBrowserHost:
					if (string.IsNullOrEmpty(this.ConnectionModel.Credentials.OnePasswordWebUrl))
					{
						var errReopenSettings = Kernel.UIService.ShowErrorMessage(MsgResources.TheUrlIsRequired, showCancelButton: false);

						return;
					}
					else if (!Managers.OnePasswordManager.Initialize(username, password, secret, uuid, this.ConnectionModel.Credentials.OnePasswordWebUrl))
					{
						var errReopenSettings = Kernel.UIService.ShowErrorMessage(
							string.Format(
								MsgResources.UnableToRetrieveXCredentials,
								BusinessResources.CredentialResolverConnectionType_OnePassword
							),
							showCancelButton: false
						);

						return;
					}

					break;
			}

			// The account list comes from OnePasswordManager.Vaults, and only an accepted
			// selection writes the account name and id.
			var result = Kernel.UIService.ShowSelectOnePasswordWebEntry(Managers.OnePasswordManager.Vaults);

			if (!result.Canceled)
			{
				this.ConnectionModel.Credentials.OnePasswordAccountName = result.Account.Name;
				this.ConnectionModel.Credentials.OnePasswordAccountId = result.Account.Id;
			}
		}
		#endregion
	}
}
