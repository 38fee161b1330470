/*
 * Provides the sign-in, credential, confirmation and message prompts of the UI service on AppKit.
 * Most methods build a view controller, seed it from the arguments, run it as a sheet through
 * DialogHelper, and turn the DialogResult into a result object or a plain value. OK usually yields
 * values read back from the controller, while other results become a canceled result, null or an
 * empty string. Some methods give other results a meaning of their own, such as None meaning
 * cleared for the offline password or Abort meaning go offline for the server login. Two prompts
 * run their dialog inside an action passed to ThreadManager.Invoke and return the outcome through
 * a captured local.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Client;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Rebex.Net;
using Daldevel.RemoteDesktopManager.Properties;
using Client.Scaffolds;
using Core;
using Core.Graphics;
using static Daldevel.RemoteDesktopManager.Kernel;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using KoenZomers.OneDrive.Api;

namespace Daldevel.RemoteDesktopManager.Services
{
	public partial class UIService : IUIService, IService
	{
		public ConnectionPlayList ShowEditPlayList(ConnectionPlayList playList)
		{
			// A null playlist returns null before anything is cloned or shown, so callers get the
			// same null they would get from a canceled edit.
			if (playList == null)
			{
				return null;
			}

			// The editor works on a clone, so edits made before a Cancel never reach the playlist
			// the caller passed in. On OK the caller gets the playlist held by the editor's model,
			// which was built from that clone.
			var clone = PlayListManager.ClonePlayList(playList, false);
			ConnectionPlayListModel myModel = new ConnectionPlayListModel(clone);
			PlayListEditorViewController vc = new PlayListEditorViewController(myModel, false);
			
			if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
			{
				return vc.ConnectionPlayListModel.ConnectionPlayList;
			}
			return null;
		}

		public void ShowEmbeddedTerminalSessions(Connection connection, string host, string domain, string username, string password)
		{
			var ucvc = new EmbeddedTerminalSessionsViewController();
			// Initialize takes the username before the domain, so these two arguments are swapped
			// relative to this method's own parameter order.
			ucvc.Initialize(connection, host, username, domain, password, false, false);

			// The session list is refreshed only when Open returns a non-null value, so nothing is
			// fetched for a view that was not opened.
			if (EmbeddedViewManager.Open(connection, ucvc) != null)
			{
				ucvc.RefreshTerminalSessions();
			}
		}

		public bool ShowErrorDetailMessage(Exception exception)
		{
			return MessageHelper.ShowErrorDetail(exception);
		}

		public bool ShowErrorMessage(string message, bool direct = false) { return MessageHelper.ShowError(message); }
		public bool ShowErrorMessage(string message, string informativeText, bool direct = false) { return MessageHelper.ShowError(message, informativeText); }
		/// <summary>
		/// Unlike the ShowMessage overload that takes a window, this calls ToNSWindow on the window
		/// without a null check.
		/// </summary>
		public bool ShowErrorMessage(string message, IWindow inWindow, bool direct = false) { return MessageHelper.ShowError(message, null, inWindow.ToNSWindow()); }
        public bool ShowErrorMessage(string message, string informativeText, IWindow inWindow, bool direct = false) { return MessageHelper.ShowError(message, informativeText, inWindow.ToNSWindow()); }

		public bool ShowExpiredSubscriptionMessage()
        {
            return MessageHelper.ShowExpiredSubscriptionMessage();
        }

		public bool ShowFeatureNotSupported()
		{
			// The edition message is built from the application name with every space removed and
			// the business edition label. For example, "My App" becomes "MyApp".
			return ShowFeatureNotSupported(string.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.ThisFeatureIsOnlyAvailableInXYEdition, ApplicationManager.ApplicationName.Replace(" ", string.Empty), Kernel.RegistrationService.GetEditionLabel(ApplicationEdition.BusinessEdition)));
		}

		public bool ShowFeatureNotSupported(string message)
		{
			// Delegates to the two-argument overload with false as the second argument.
			return ShowFeatureNotSupported(message, false);
		}

		public bool ShowFreeRegistration()
		{
			using (var vc = new RegistrationFreeOptionsViewController())
            {
                // The controller is disposed when the using block ends, so ShouldClose is read
                // inside the block.
                if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
                {
                    return true;
                }
                else
                {
                    // A non-OK result exits the application when the controller's ShouldClose flag
                    // is set, so the false return value is only seen when that flag is off.
                    if (vc.ShouldClose)
                    {
                        ApplicationManager.Exit();
                    }
                    return false;
                }
            }
        }

        public void ShowFreeUpgradePeriodOver()
        {
            var vc = new FreeUpgradePeriodOverMessageViewController();
            // Version registration runs only when the sheet ends with None. OK, Cancel and every
            // other result skip it.
            if(vc.RunSheetForController() == DialogResult.None)
            {
                var result = ActionManager.RegisterVersion();
            }
        }

		public ISharePasswordResult ShowGoogleAuthenticatorLogin(string account)
        {
            var vc = new GoogleAuthenticatorLoginViewController();
            vc.Account = account;
            if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
            {
                // The entered code is reported twice, as both Passphrase and Key, so callers
                // reading either property get the same value.
                return new SharePasswordResult { Canceled = false, Passphrase = vc.Key, Key = vc.Key, TrustThisDevice = vc.TrustThisDevice };
            }

            return new SharePasswordResult { Canceled = true };
        }

		public string ShowGoToAssistLogin(string username, string password, bool autoLogin, string redirectUrl, string authenticationUrl)
		{
			var vc = new GoToAssistLoginViewController(username, password, autoLogin, redirectUrl, authenticationUrl);
			// The dialog result is ignored, and the controller's Code is returned however the
			// sheet closed.
			DialogHelper.RunSheetForController(vc);
			return vc.Code;
		}

		public BaseConnectionOverride ShowGroupOverrideView(Connection currentConnection, BaseConnectionOverride connectionOverride, ConnectionOverrideMode connectionOverrideMode)
		{
			var vc = new GroupOverrideViewController(connectionOverride, currentConnection, connectionOverrideMode);

			// Any result other than OK discards the edited override and returns null.
			if (vc.RunSheetForController() != DialogResult.OK)
			{
				return null;
			}
			return vc.ConnectionOverride;
		}

		public ConnectionPlayList ShowLastOpenPlayList(Connection[] connections)
		{
			var vc = new LastOpenedPlayListViewController();
			vc.LoadConnections(connections);

			if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
			{
				return vc.SelectedConnectionPlayList;
			}
			return null;
		}

		public ISharePasswordResult ShowLastPassLogin(string accountName)
		{
			var vc = new LastPassPassphraseViewController();
			vc.AccountName = accountName;

			if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
			{
				return new SharePasswordResult { Canceled = false, Passphrase = vc.Password };
			}
            return new SharePasswordResult { Canceled = true };
		}

		public ISharePasswordResult ShowLastPassTwoFactorAuthentication(SecondFactorMethod authenticationType)
		{
			var vc = new LastPassTwoFactorAuthenticationViewController(authenticationType);

			if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
			{
				return new SharePasswordResult { Canceled = false, Key = vc.Key };
			}
			return new SharePasswordResult { Canceled = true };
		}

		public bool ShowLastPassTwoFactorMessage(string twoFactorAuthenticationType)
		{
			var msg = string.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.AuthenticationRequestIsGoingToBeSentViaXMakeSureYourDeviceIsReadyBeforeContinuing, twoFactorAuthenticationType);
			// The alert has no parent window, and only the OK button counts as confirming. Cancel
			// or any other close returns false.
			return DialogHelper.RunAlertForWindow(null, NSAlertStyle.Informational,
			Daldevel.RemoteDesktopManager.Properties.UIResources.FrmLastPassTwoFactorMessage_WizardTitle,
			Daldevel.RemoteDesktopManager.Properties.UIResources.butOk,
			Daldevel.RemoteDesktopManager.Properties.UIResources.butCancel, msg) == DialogResult.OK;
		}

		public string ShowLoginPassword(string title = null, IImage icon = null)
		{
			var vc = new LoginPasswordViewController(title, icon);

			// On cancel this returns String.Empty, so a caller cannot tell a canceled prompt from
			// an empty password.
			if (DialogHelper.RunSheetForController(vc) != DialogResult.OK)
			{
				return String.Empty;
			}
			return vc.Password;
		}

		public IUserLoginResult ShowLoginUsernamePassword(string username = null, string password = null, string title = null, IImage icon = null)
		{
			var vc = new LoginUsernamePasswordViewController(username, password, title, icon);

			if (DialogHelper.RunSheetForController(vc) != DialogResult.OK)
			{
				return new UserLoginResult { Cancel = true };
			}

			return new UserLoginResult { Cancel = false, UserName = vc.Username, Password = vc.Password };
		}

		public void ShowMessage(string message)
		{
			MessageHelper.ShowMessage(message);
		}

		public void ShowMessage(string message, IWindow window)
		{
			NSWindow nsWindow = null;
			if ((window != null))
			{
				nsWindow = window.ToNSWindow();
			}
			MessageHelper.ShowMessage(message, nsWindow);
		}

		public void ShowMessage(string message, string informativeText)
		{
			MessageHelper.ShowMessage(message, informativeText);
		}

		public IMySQLLoginResult ShowMySQLLogin(string userName, bool userNameEditable, string database, bool isOfflinePrompt = false)
		{
			// a workaround to make sure that the ShowDialog will not stay locked if it's invoked from a background thread.
			var selfResult = new MySQLLoginResult { Cancel = true };
			var resultAction = new System.Action(() =>
			{
				var vc = new MySqlLoginViewController();
				vc.UserName = userName;
				vc.Database = database;
				vc.CanChangeUserName = userNameEditable;
				vc.IsOfflinePrompt = isOfflinePrompt;

				if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
				{
					// The lambda assigns the captured local, and that assignment is how the
					// dialog's values reach the return statement below.
					selfResult = new MySQLLoginResult { Cancel = false, UserName = vc.UserName, Password = vc.Password, Database = vc.Database };
				}
			});

			ThreadManager.Invoke(resultAction, false);
			return selfResult;
		}

		public IOfflinePasswordResult ShowOfflinePassword(string password, bool isForceClearVisible)
		{
			var vc = new OfflinePasswordViewController();
			vc.Password = password;
			vc.IsForceClearVisible = isForceClearVisible;

			// The result is kept in a local because it is compared twice, against OK and against
			// None.
			var result = DialogHelper.RunSheetForController(vc);

			if (result == DialogResult.OK)
			{
				return new OfflinePasswordResult { Password = vc.Password, Canceled = false, Cleared = false };
			}
			// None reports Cleared = true together with the controller's current password. Every
			// result other than OK and None is a cancellation with no password.
			if (result == DialogResult.None)
			{
				return new OfflinePasswordResult { Password = vc.Password, Canceled = false, Cleared = true };
			}
			return new OfflinePasswordResult { Canceled = true, Cleared = false };
		}

		public bool ShowOKCancelConfirmationMessage(string message)
		{
			return MessageHelper.ShowOKCancelConfirmation(message);
		}

		public DialogResult ShowOKCancelWarningMessage(string message)
		{
			return MessageHelper.ShowOKCancelWarning(message);
		}

		public ISharePasswordResult ShowOnePasswordLogin(string database)
		{
			var vc = new OnePasswordPassphraseViewController();
			vc.Database = database;

			if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
			{
				// Only the passphrase is filled on OK. Key and the other fields stay at their
				// defaults.
				return new SharePasswordResult() { Canceled = false, Passphrase = vc.Password};
			}
			return new SharePasswordResult() { Canceled = true };
		}

		public void ShowOpenPanel(string[] extensions, bool mutipleSelection, Action<string[]> action, bool asynchronous = true)
		{
			DialogHelper.ShowOpenPanel(extensions, mutipleSelection, action, asynchronous);
		}
		
		public bool ShowPackDataSource()
        {
			return DialogHelper.RunSheetForController(new PackDataSourceViewController()) == DialogResult.OK;
        }

		public string ShowPassPortalOrganizationPassphrase()
		{
			var vc = new PassPortalOrganizationPassphraseViewController();
			
			// Any non-OK result returns string.Empty rather than null, so callers check for an
			// empty string.
			if (vc.RunSheetForController() != DialogResult.OK)
			{
				return string.Empty;
			}
			return vc.Passphrase;
		}

		public string ShowPassPortalTwoFactorLogin(string twoFactorType)
		{
			var vc = new PassPortalTwoFactorViewController(twoFactorType);
			
			// As with the organization passphrase, a canceled two-factor prompt is reported as an
			// empty code.
			if (vc.RunSheetForController() != DialogResult.OK)
			{
				return string.Empty;
			}

			return vc.Code;
		}

		public ISharePasswordResult ShowPasswordBoxLogin(string accountName)
		{
			var vc = new PasswordBoxPassPhraseViewController();
			vc.AccountName = accountName;
			if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
			{
				return new SharePasswordResult() { Canceled = false, Passphrase = vc.Password };
			}
			return new SharePasswordResult() { Canceled = true };
		}

		public string ShowPasswordGenerator(bool withSelectButton)
        {
            // Passes null as the security argument, which is the same as calling the two-argument
            // overload with null.
            return ActionManager.ShowPasswordGenerator(withSelectButton, null);
        }

		public string ShowPasswordGenerator(bool withSelectButton, object security)
		{
			return ActionManager.ShowPasswordGenerator(withSelectButton, security);
		}

		public void ShowPasswordHistory(Connection connection)
		{
			var vc = new PasswordHistoryViewController(connection);
			var result = vc.RunSheetForController();
		}

		public bool ShowPleasantPasswordServerMyAccountSettings(CredentialsConnection connection)
		{
			// Returns true only for OK. Any other way of closing the sheet counts as not
			// confirmed.
			return (new PleasantPasswordServerMyAccountSettingsViewController(connection).RunSheetForController() == DialogResult.OK);
		}

		public PMProToken ShowPMProAccountEditor(PMProToken[] tokens, PMProToken currentToken, bool isNew, bool tokenOnly = false)
        {
            var vc = new PMProAccountEditorViewController(tokens, currentToken, isNew, tokenOnly);
            // On OK the token is read from the controller's PmProToken wrapper. Any other result
            // returns null, including when isNew is set.
            if(DialogHelper.RunSheetForController(vc) == DialogResult.OK)
            {
                return vc.PmProToken.PmProToken;
            }
            return null;            
        }

		public ISharePasswordResult ShowPrivateKeyPassphrase()
		{
			var vc = new PrivateKeyPassphraseViewController();
			// Only an explicit Cancel counts as canceled. Any other result, such as None, returns
			// whatever passphrase the controller holds.
			if (DialogHelper.RunSheetForController(vc) == DialogResult.Cancel)
			{
				return new SharePasswordResult() { Canceled = true };
			}
			return new SharePasswordResult() { Passphrase = vc.Passphrase, Canceled = false };
		}

		public Task<string> ShowPrivateKeyPassword()
		{
			return null;
		}

		public IPromptAuthenticationRequestResult ShowPromptAuthenticationRequest(SshAuthenticationRequestItemCollection items)
		{
			// With no items there is nothing to ask, so no dialog is shown and the collection is
			// returned unchanged as a non-canceled result.
			if (items == null || items.Count == 0)
			{
				return new PromptAuthenticationRequestResult() { Cancel = false, Items = items };

			}
			// There is one question per item, in collection order, and each question carries the
			// item's prompt and whether its input is secret.
			var questions = new DynamicQuestion[items.Count];

			for (int i = 0; i < items.Count; i++)
			{
				questions[i] = new DynamicQuestion() { Question = items[i].Prompt, Secured = items[i].IsSecret };
			}

			var vc = new PromptAuthenticationViewController(questions);

			// As with the key passphrase, only Cancel aborts. Any other result goes on to copy the
			// answers back.
			if (DialogHelper.RunSheetForController(vc) == DialogResult.Cancel)
			{
				return new PromptAuthenticationRequestResult() { Cancel = true };
			}

			var answered = vc.Questions.ToManagedArray();

			for (int i = 0; i < answered.Length; i++)
			{
				var result = answered[i];
				// Answers are matched to items by prompt text. An answer whose question matches no
				// prompt is dropped. With duplicate prompts FirstOrDefault always finds the first
				// item: for prompts ["Code:", "Code:"] answered "A" then "B", the first item's
				// Response is set to A and then overwritten with B, and the second item keeps its
				// previous Response.
				var currentItem = items.FirstOrDefault(x => x.Prompt == result.Question);

				if (currentItem != null)
				{
					currentItem.Response = result.Answer;
				}
			}
			// The same collection that was passed in is returned, now with Response set on the
			// matched items.
			return new PromptAuthenticationRequestResult() { Cancel = false, Items = items };
		}

		public Task<string> ShowProxyPassword()
		{
			return null;
		}

		public DialogResult ShowQuestionMessage(string message, string defaultButtonText, string alternateButtonText)
		{
			return MessageHelper.ShowQuestion(message, defaultButtonText, alternateButtonText);
		}

		public void ShowRDMOExpiredSubscriptionMessage(string message)
        {
			MessageHelper.ShowRDMOExpiredSubscriptionMessage(message);
		}

		public IRDMOLoginResult ShowRDMOLogin(string email, string password, RDMOLoginMode mode, bool hideAutomaticSignIn = false)
		{
			var vc = new RDMOLoginViewController();
			vc.Email = email;
			vc.Password = password;
			vc.Mode = mode;
			vc.HideAutomaticSignIn = hideAutomaticSignIn;

			// On OK the result copies the email, password and automatic sign-in choice from the
			// controller. A cancel returns only Canceled = true.
			if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
			{
				return new RDMOLoginResult { Email = vc.Email, Password = vc.Password, AutomaticSignIn = vc.AutomaticSignIn, Canceled = false };
			}
			return new RDMOLoginResult { Canceled = true };
		}

		public void ShowRDMOMessage(string message)
        {
			MessageHelper.ShowRDMOMessage(message);
        }

		public EmailInfo ShowRDMOSendDBSchemaMessageView(EmailInfo emailInfo, string body = null, IWindow window = null)
		{
			AppKit.NSWindow hostWindow = null;

			// A null window leaves hostWindow null, and that null is passed on to
			// RunSheetForController.
			if (window != null)
			{
				hostWindow = window.ToNSWindow();
			}

			var vc = new RDMOSendDBSchemaMessageViewController();
			vc.LoadInControls(emailInfo, body);

			if (DialogHelper.RunSheetForController(vc, hostWindow) != DialogResult.OK)
			{
				return null;
			}
			// The email info returned on OK is rebuilt from the controls by SaveFromControls, not
			// the object that was passed in.
			return vc.SaveFromControls();
		}

		public EmailInfo ShowRDMOSendErrorMessageView(EmailInfo emailInfo, IWindow window = null)
		{
			// This stays null unless the sheet ends with OK, so null is how the caller learns the
			// send was canceled.
			EmailInfo selfResult = null;
			var resultAction = new System.Action(() =>
			{
				AppKit.NSWindow hostWindow = null;

				if (window != null)
				{
					hostWindow = window.ToNSWindow();
				}

				var vc = new RDMOSendErrorMessageViewController();
				vc.LoadInControls(emailInfo);

				if (DialogHelper.RunSheetForController(vc, hostWindow) != DialogResult.OK)
				{
					return;
				}
				selfResult = vc.SaveFromControls();
			});

			// The dialog runs inside the action passed to ThreadManager.Invoke, and its outcome
			// comes back only through the captured selfResult.
			ThreadManager.Invoke(resultAction, false);

			return selfResult;
		}

		public ISupportMessageResult ShowRDMOSendSupportMessageView(EmailInfo emailInfo, bool includeInfo, IWindow window = null)
        {
            AppKit.NSWindow hostWindow = null;

            if (window != null)
            {
                hostWindow = window.ToNSWindow();
            }

            // Every value in the result is read from the controller inside the using block, before
            // the controller is disposed.
            using (var vc = new RDMOSendSupportMessageViewController())
            {
                vc.IncludeInfo = includeInfo;
                vc.LoadInControls(emailInfo);

                if (DialogHelper.RunSheetForController(vc, hostWindow) != DialogResult.OK)
                {
                    return new SupportMessageResult { Canceled = true };
                }
                return new SupportMessageResult { Canceled = false, EmailInfo = vc.SaveFromControls(), SendDataSourceInfo = vc.SendDataSourceInfo, SendDiagnostic = vc.SendDiagnostic };
            }
        }

		public bool ShowRDMSChangePassword(Guid changePasswordID)
		{
			var vc = new RDMSChangePasswordViewController(changePasswordID);
			if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
			{
				return true;
			}
			return false;
		}

		public IRDMSLoginResult ShowRDMSLogin(string userName, string password, bool canChangeUserName = true, bool offlinePromptMode = false, bool showGoOffline = false, bool unlockMode = false)
		{
			var vc = new RDMSLoginViewController();
			vc.UserName = userName;
			vc.Password = password;
			vc.CanChangeUser = canChangeUserName;
			vc.IsOfflinePrompt = offlinePromptMode;
			vc.ShowGoOffline = showGoOffline;
			vc.UnlockMode = unlockMode;
			var result = DialogHelper.RunSheetForController(vc);

			if (result == DialogResult.OK)
			{
				// OK is the only outcome that returns credentials, and those credentials may
				// differ from the ones passed in when CanChangeUser allowed edits.
				return new RDMSLoginResult { Canceled = false, GoOffline = false, UserName = vc.UserName, Password = vc.Password };
			}
			else if (result == DialogResult.Abort)
			{
				// Abort means the user chose to go offline. It is not treated as a cancel and
				// carries no credentials.
				return new RDMSLoginResult { Canceled = false, GoOffline = true };
			}
			else
			{
				return new RDMSLoginResult { Canceled = true, GoOffline = false };

			}
		}

		public IRDMS2FLoginResult ShowRDMSTwoFactorLogin(TwoFactorInfo twoFactorInfo, bool showGoOffline, bool isTwoFactor, bool firstAttempt)
		{
			// The firstAttempt flag reaches the controller only through its constructor.
			// ShowGoOffline and IsTwoFactor are set as properties afterwards.
			var vc = new RDMS2FAViewController(twoFactorInfo, firstAttempt);
			vc.ShowGoOffline = showGoOffline;
			vc.IsTwoFactor = isTwoFactor;
			if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
			{
				// On OK, GoOffline and IsTwoFactor come back from the controller, so they can
				// differ from the values passed in. A cancel always reports GoOffline = false.
				return new RDMS2FLoginResult { Canceled = false, GoOffline = vc.GoOffline, IsTwoFactor = vc.IsTwoFactor, ValidationCode = vc.ValidationCode };
			}
			else
			{
				return new RDMS2FLoginResult { Canceled = true, GoOffline = false };
			}
		}

		public string ShowRecordingFileNamePrompt(string customFileName)
		{
			using (var vc = new SessionRecordingFileNamePromptViewController(customFileName))
			{
				// A canceled prompt returns null. On OK the full file name is read before the
				// using block disposes the controller.
				if (DialogHelper.RunSheetForController(vc) != DialogResult.OK)
				{
					return null;
				}
				return vc.FullFileName;
			}
		}
		public IRefactoringConvertToResult ShowRefactoringConvertToCredential(string connectionName)
		{
			var vc = new RefactoringConvertEntryViewController();
			vc.Title = Daldevel.RemoteDesktopManager.Properties.UIResources.FrmRefactoringConvertEntry_WizardTitle_Credential;
			// The keep-in-group checkbox starts from the LoadCredentialsInSessions option rather
			// than from the last saved choice.
			vc.KeepInTheSameGroup = OptionManager.Options.LoadCredentialsInSessions;
			vc.EntryName = connectionName;

			if (DialogHelper.RunSheetForController(vc) != DialogResult.OK)
			{
				return new RefactoringConvertToResult { Canceled = true };
			}
			// The user's keep-in-group choice is saved to the options only when the dialog is
			// confirmed. A cancel leaves the saved option unchanged.
			OptionManager.OptionExtension.RefactoringConvertEntryKeepGroupFolder = vc.KeepInTheSameGroup;
			return new RefactoringConvertToResult { Canceled = false, EntryName = vc.EntryName, KeepInTheSameGroup = vc.KeepInTheSameGroup };
		}

		public IRefactoringConvertToResult ShowRefactoringConvertToDataEntry(string connectionName)
		{
			var vc = new RefactoringConvertEntryViewController();
			vc.Title = Daldevel.RemoteDesktopManager.Properties.UIResources.FrmRefactoringConvertEntry_WizardTitle_Data;
			// This preset only seeds the checkbox. The user's final choice is still read back and
			// saved below.
			vc.KeepInTheSameGroup = true; // Always keep in the same group
			vc.EntryName = connectionName;

			if (DialogHelper.RunSheetForController(vc) != DialogResult.OK)
			{
				return new RefactoringConvertToResult { Canceled = true };
			}
			// The saved setting is the same one written by the credential conversion, so the last
			// confirmed conversion of either kind decides its value.
			OptionManager.OptionExtension.RefactoringConvertEntryKeepGroupFolder = vc.KeepInTheSameGroup;
			return new RefactoringConvertToResult { Canceled = false, EntryName = vc.EntryName, KeepInTheSameGroup = vc.KeepInTheSameGroup };
		}
	}
}
