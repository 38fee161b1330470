using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using AppKit;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Core;
using Core.Graphics;
using CoreGraphics;
using Daldevel.NativeHelper;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Sparkle;
using Daldevel.Utils;
using Foundation;
using Rebex.Net;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager
{
	public interface IUIService : IService
	{
		string SelectHost(global::Core.IWindow window = null);
		DialogResult ShowAttachment(Business.AttachmentItem attachment, bool isNew, string filename = "");
		void ShowBatchActionResults(Business.BatchActionResults batchActionResults);
		DialogResult ShowCompareView(string html);
		bool ShowConfirmationMessage(string message, bool defaultYesButton = false, MessageBoxIcon messageBoxIcon = MessageBoxIcon.Question);
		bool ShowConfirmationMessage(string message, global::Core.IWindow inWindow, bool defaultYesButton = false);
		bool ShowConfirmationMessage(string message, string informativeText, global::Core.IWindow inWindow, bool defaultYesButton = false);
		DialogResult ShowConfirmationMessageWithButtonYesAll(string message);
		bool ShowConnectionAlreadyOpenedConfirmation(Business.Connection connection, string userName, string databaseUsername, string connectionUser, string computerName, string openedSince, string comment, string session);
		bool ControlPressed { get; }
		bool DisablePromptGoOffline { get; set; }
		IMainForm FrmMain { get; }
		bool HasMainForm { get; }
		void ApplyFilter();
		void CheckForUpdate();
		void EditContactCredentials(CredentialInfo credentialInfo, bool isViewMode);
		void ExitApplication();
		string GetDropboxAccessToken(string appKey);
		void HideWaitProgress();
		void Initialize();
		void Invoke(Action action);
		bool PromptBeforeConnectionMessage(ConnectionEvents connectionEvent);
		void RefreshAllConnectionView(bool saveState, bool checkOnline);
		void RefreshDataSources();
		void RefreshNavigationToolbar();
		void RefreshView();
		void RefreshView(bool checkOnline);
		bool RestoreApplication(IMainForm mainForm, bool forceMaximize);
		string ShowSelectPasswordVaultManagerEntry();
		ISelectPleasantPasswordServerEntry ShowSelectPleasantPasswordServerEntry(CredentialsConnection connection);
		ISelectPMProEntry ShowSelectPMProEntry(CredentialsConnection connection);
		Business.ReportDescriptor ShowSelectReport();
		int ShowSelectScreenDisplay(Core.DataTable dataTable);
		ISharePasswordResult ShowSharePasswordPrompt();
		ISkipStopReplaceResult ShowSkipStopReplace(string name, bool showApplyToAll);
		ISQLServerLoginResult ShowSQLServerLogin(string userName, bool userNameEditable, string database, string domain, bool integratedSecurity, bool isOfflinePrompt = false, bool isUnlockMode = false, bool RememberCredentialsVisible = true);
		string ShowTextFieldDialog(string title, string defaultValue = null, IWindow window = null);
		Core.ISelectTemplateResult ShowSelectTemplate(Connection[] templates, bool addBlankTemplateButton = false, bool multiSelect = false);
		void BeginDataSourceChange(Guid repositoryId, Guid dataSourceId);
		DialogResult ShowUnableToConnectToDataSource( BaseConnectionDataSource connectionDataSource, string message, bool offlineModeAvailable = true);
		DialogResult ShowUnableToConnectToDataSource( BaseConnectionDataSource connectionDataSource, Exception ex, string message, bool offlineModeAvailable = true, bool largeMode = false);
		IUserLoginResult ShowUserLogin(string userName, string domain, string password);
		IUserLoginResult ShowUserLogin(string password);
		void ShowValidationMessage(string message);
		IUserLoginResult ShowVNCLogin(string host, bool allowSetUser, string user = null, bool isARD = false);
		void ShowWaitProgress(string message);
		void ShowWaitProgress(string message, int delay);
		void ShowWaitProgress(string message, Action action, Core.IWindow window = null);
		void ShowWaitProgress(string message, int maxProgress, Action<IWaitProgressWindow> action, Core.IWindow window = null);
		void UpdateWaitProgress(string message, int progress, string detail);
		void ShowWarningMessage(string message, bool forceModal = false);
		void ShowWarningMessage(string message, string additionalInformation);
		void ShowWarningMessage(string message, Core.IWindow window);
		Daldevel.RemoteDesktopManager.Business.WebCustomAutoFillHtmlItem[] ShowWebCustomAutoFillPrompt(Daldevel.RemoteDesktopManager.Business.WebCustomAutoFillHtmlItem[] items);
		System.Windows.Forms.DialogResult ShowYesNoCancelMessage(IImage largeImage, string message, string yesText, string noText);
		System.Windows.Forms.DialogResult ShowYesNoCancelMessage(IImage largeImage, string message, string yesText, string noText, string cancelText);
		System.Windows.Forms.DialogResult ShowYesNoCancelMessage(IImage largeImage, string message, string yesText, string noText, string cancelText, string informativeText);
		System.Windows.Forms.DialogResult ShowYesNoCancelMessage(IImage largeImage, string message, string yesText, string noText, string cancelText, string informativeText, IWindow window);
		void ShowNsSheet(string message, MessageBoxButtons buttons, Action<DialogResult> result, NSWindow window = null);
		DialogResult ShowThreeButtonDecisionDialog(IWindow window, string message, string firstButton, string secondButton, string thirdButton, string informativeText = null);
		System.Windows.Forms.DialogResult ShowYesNoCancelWarningMessage(string message);
		System.Windows.Forms.DialogResult ShowYesNoQuestionMessage(string message);
		void Sleep(int sleepTime);
		bool ShowDPSMyAccountSettings();
		bool ShowOnePasswordMyAccountSettings();
		void ShowRequiredInstall(string message, string url, IImage image);
		bool ShowRetryMessage(string message);
		bool ShowRetryMessage(string message, bool defaultRetryButton);
		void ShowSavePanel(string[] extensions, string defaultFileName, bool allowOtherExtensions, bool canCreateDirectories, Action<string> fileSelected, bool asynchronous = true);
		DialogResult ShowSchemaError(Exception ex);
		void ShowSelectExportMode(bool isXml, string fileName, Action<IExportModeResult> processResult);
		void ShowSelectExportMode(bool isXml, string fileName, Action<IExportModeResult> processResult, IWindow window);
		string ShowSelectFromStringList(string header, string headerTitle, string[] list);
		ISelectOnePasswordEntryResult ShowSelectOnePasswordEntry(CredentialsConnection credentialsConnection);
		ISelectOnePasswordEntryResult ShowSelectOnePasswordEntry(string database, OnePassword.Keychain keyChain);
		ISelectOnePasswordWebEntryResult ShowSelectOnePasswordWebEntry(OnePassword.Vault[] vaults);
		ISelectPassPortalEntryResult ShowSelectPassPortalEntry(string url, string username, string password, string passphrase, PassPortalRequestUserResult requestUserResult);
		ConnectionPlayList ShowEditPlayList(ConnectionPlayList playList);
		bool ShowErrorMessage(string message, bool showCancelButton = false);

		/// <summary>Shows that a long operation is running, with its message, until RestoreOverrideCursor.</summary>
		void LoadOverrideCursor(string message);

		void RestoreOverrideCursor();

		System.Windows.Forms.DialogResult ShowMessageBox(string message, Client.Enums.MessageDialogButtons buttons, Client.Enums.MessageDialogIcon icon);

		void ShowMessageBox(string message, string title, Core.IWindow window);

		/// <summary>Lets the user pick an entry of the Dashlane vault; null when canceled.</summary>
		Daldevel.RemoteDesktopManager.Business.PasswordManagers.DashlaneAccount SelectDashlaneEntry(string username, string password, string uki);

		/// <summary>Asks for the code Dashlane sent by email to register a device; empty when canceled.</summary>
		string ShowDashlaneUKIValidationCodeView();
		bool ShowErrorMessage(string message, string informativeText, bool direct = false);
		bool ShowErrorMessage(string message, IWindow inWindow, bool direct = false);
		bool ShowErrorMessage(string message, string informativeText, IWindow inWindow, bool direct = false);
		bool ShowExpiredSubscriptionMessage();
		ConnectionPlayList ShowLastOpenPlayList(Connection[] connections);
		string ShowLoginPassword(string title = null, IImage icon = null);
		IUserLoginResult ShowLoginUsernamePassword(string username = null, string password = null, string title = null, IImage icon = null);
		void ShowMessage(string message);
		void ShowMessage(string message, IWindow window);
		void ShowMessage(string message, string informativeText);
		bool ShowOkCancelDialog(string message, string informativeText);
		IMySQLLoginResult ShowMySQLLogin(string userName, bool userNameEditable, string database, bool isOfflinePrompt = false);
		IOfflinePasswordResult ShowOfflinePassword(string password, bool isForceClearVisible);
		void ShowOpenPanel(string[] extensions, bool mutipleSelection, Action<string[]> action, bool asynchronous = true);
		string ShowPassPortalOrganizationPassphrase();
		void ShowPasswordHistory(Business.Connection connection);
		IPromptAuthenticationRequestResult ShowPromptAuthenticationRequest(SshAuthenticationRequestItemCollection items);
		void ShowRDMOExpiredSubscriptionMessage(string message);
		bool ShowFreeRegistration();
		void LockUI();
		bool UnlockUI();
		bool ShowRegistrationOption(out bool hasChanges);
		IExportModeResult ShowSelectExportMode(Action<IExportModeResult> done);
		Task<ISelectTrueKeyEntryResult> ShowSelectTrueKeyEntry(CredentialsConnection connection);
		void OpenTrueKey(CredentialsConnection connection, Action<IOpenTrueKeyResult> done);
		IShutDownAgentProcessResult ShowKillAgentProcess();
		IOpenVpnAutocloseConnectionResult ShowVPNAutoClose(Connection connection);
		void ShowSpawningDisconnectedView(CGRect toolbarRect);
		IWaitingForVPNResult ShowWaitingForVPN(int timerMinutes);
		Action<Connection> AfterOpeningEmbeddedConnection { get; set; }
		void DockEmbeddedConnection(Connection connection);
		void UndockEmbeddedConnection(Connection connection);
		void UserCancelError(String Error);
		void UserCancelRDPError(String conXmlName);
		void ShowSilentError(String message);
		ISQLiteLoginResult ShowSQLiteLogin(CredentialsConnection connection);
		ISQLServerLoginResult ShowSQLLogin(String userName, String database, Boolean userNameEditable, String domain, Boolean integratedSecurity, Boolean isOfflinePrompt);
		void OnConnectionStateChanged(Connection Connection, ConnectionState NewState);
		void OnConnectionLoaded(IDataSource DataSource);
		bool ShowEmbeddedLogsUi(string connectionId);
	}
}
