/*
 * Shows the application's modal prompts, sheets, progress windows and message boxes, and turns
 * what each dialog returns into a result object or value for the caller. It also finds, closes or
 * focuses embedded connection views by connection ID. Most prompt methods share one pattern: build
 * a view controller, run it as a sheet through DialogHelper, and read its fields only when the
 * result is OK. Otherwise they return a result marked as canceled, or null. The account-settings
 * prompts pre-fill their dialogs from DataSourceManager.UserSettings and, on OK, write the edited
 * values back and save them. Small private classes carry dialog values back through the result
 * interfaces.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using System;
    using System.ComponentModel.Design;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Core;
    using Core.Graphics;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Newtonsoft.Json;
    using AppKit;
    using Client;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Forms;
    using OnePassword.Ui;
    using Action = System.Action;
    using MessageBox = Daldevel.RemoteDesktopManager.MessageBox;

    public partial class UIService : IUIService, IService
    {
        /// <summary>
        /// Builds the waiting controller inside ThreadManager.Invoke, then shows it with the given
        /// delay in the finally block. The finally block runs after the return value is fixed, so
        /// the caller gets the same controller that is being shown. If the invoked lambda has not
        /// assigned vc, null is returned and the null-conditional call skips showing anything.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Managers.IWaitingForAgent ShowWaitingForAgent(int delay)
        {
            WaitingForAgentViewController vc = null;

            try
            {
                // The lambda writes to the captured local vc, which is how the controller created
                // inside the invocation reaches the return statement below.
                ThreadManager.Invoke(() => { vc = new WaitingForAgentViewController(); }, false);

                return vc;
            }
            finally
            {
                vc?.ShowDialogWithDelay(delay);
            }
        }

        public void ShowWaitingForVPN(int waitTime)
        {
            // waitTime goes to the controller's constructor. The sheet is run inside the same
            // invocation that creates its controller.
            ThreadManager.Invoke(() => { DialogHelper.RunSheetForController(new WaitingForVPNViewController(waitTime)); }, false);
        }

        public void ShowWaitProgress(string message)
        {
            WaitProgressWindowController.ShowWaitProgress(message);
        }

        public void ShowWaitProgress(string message, int delay)
        {
            WaitProgressWindowController.ShowWaitProgress(message, delay);
        }

        /// <summary>
        /// A null window is passed through as a null NSWindow, so the progress window gets no
        /// parent. Otherwise the Core.IWindow is converted first.
        /// </summary>
        public void ShowWaitProgress(string message, Action action, Core.IWindow window = null)
        {
            NSWindow nsWindow = window == null ? null : window.ToNSWindow();
            WaitProgressWindowController.ShowWaitProgress(message, action, nsWindow);
        }

        /// <summary>
        /// Same conversion as the overload above. maxProgress and the callback, which receives the
        /// progress window, are passed to the controller unchanged.
        /// </summary>
        public void ShowWaitProgress(string message, int maxProgress, Action<IWaitProgressWindow> action, Core.IWindow window = null)
        {
            NSWindow nsWindow = window == null ? null : window.ToNSWindow();
            WaitProgressWindowController.ShowWaitProgress(message, maxProgress, action, nsWindow);
        }

        public void ShowWarningMessage(string message, bool forceModal = false)
        {
            MessageBox.ShowWarningMessage(message);
        }

        public void ShowWarningMessage(string message, string additionalInformation)
        {
            MessageBox.ShowWarningMessage(message, additionalInformation);
        }

        public void ShowWarningMessage(string message, Core.IWindow window)
        {
            MessageBox.ShowWarningMessage(message, window.ToNSWindow());
        }

        public IUserChallengeResult ShowWaykChallenge(string friendlyName, string friendlyText)
        {
            WaykChallengeViewController vc = new WaykChallengeViewController()
            {
                FriendlyName = friendlyName,
                FriendlyText = friendlyText
            };

            // Any result other than OK counts as cancel, and the edited names are not read back.
            if (DialogHelper.RunSheetForController(vc) != System.Windows.Forms.DialogResult.OK)
                return new UserChallengeResult() { Cancel = true };

            // Returns the controller's values after editing, which may differ from the
            // friendlyName and friendlyText passed in.
            return new UserChallengeResult()
            {
                Cancel = false,
                FriendlyName = vc.FriendlyName,
                FriendlyText = vc.FriendlyText
            };
        }

        public IUserChallengeQuestionResult ShowWaykChallengeQuestion(string question)
        {
            WaykChallengeQuestionViewController vc = new WaykChallengeQuestionViewController()
            {
                Question = question,
            };

            // Only OK yields a response. Any other result returns Cancel with a null Response.
            if (DialogHelper.RunSheetForController(vc) != System.Windows.Forms.DialogResult.OK)
                return new UserChallengeQuestionResult() { Cancel = true };

            return new UserChallengeQuestionResult()
            {
                Cancel = false,
                Response = vc.Response
            };
        }

        public Daldevel.RemoteDesktopManager.Business.WebCustomAutoFillHtmlItem[] ShowWebCustomAutoFillPrompt(Daldevel.RemoteDesktopManager.Business.WebCustomAutoFillHtmlItem[] items)
        {
            var vc = new WebCustomAutoFillPromptViewController(items);

            // Runs as a plain dialog rather than a sheet. Returns null unless OK, otherwise the
            // controller's possibly edited Items array.
            if (vc.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return null;

            return vc.Items;
        }

        public IXmlMasterKeyResult ShowXmlMasteyKeyLogin()
        {
            XmlDataSourceMasterKeyViewController vc = new XmlDataSourceMasterKeyViewController();

            // Only Cancel counts as canceled here. Any other result, for example
            // DialogResult.None, still returns Canceled false with whatever MasterKey the
            // controller holds.
            if (DialogHelper.RunSheetForController(vc) == System.Windows.Forms.DialogResult.Cancel)
                return new XmlMasterKeyResult() { Canceled = true };

            return new XmlMasterKeyResult() { Canceled = false, MasterKey = vc.MasterKey };
        }

        public System.Windows.Forms.DialogResult ShowYesNoCancelErrorMessage(string message)
        {
            return MessageBox.ShowYesNoCancelErrorMessage(message);
        }

        /// <summary>
        /// Fills in the default cancel caption from UIResources.butCancel and no informative text.
        /// The longer overloads below let the caller supply each of these in turn.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowYesNoCancelMessage(IImage largeImage, string message, string yesText, string noText)
        {
            return MessageBox.ShowYesNoCancelMessage(
                largeImage,
                message,
                yesText,
                noText,
                UIResources.butCancel,
                null);
        }

        public System.Windows.Forms.DialogResult ShowYesNoCancelMessage(IImage largeImage, string message, string yesText, string noText, string cancelText)
        {
            return MessageBox.ShowYesNoCancelMessage(
                largeImage,
                message,
                yesText,
                noText,
                cancelText,
                null);
        }

        public System.Windows.Forms.DialogResult ShowYesNoCancelMessage(IImage largeImage, string message, string yesText, string noText, string cancelText, string informativeText)
        {
            return MessageBox.ShowYesNoCancelMessage(
                largeImage,
                message,
                yesText,
                noText,
                cancelText,
                informativeText);
        }

        /// <summary>
        /// The only overload that passes a parent window through to MessageBox.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowYesNoCancelMessage(IImage largeImage, string message, string yesText, string noText, string cancelText, string informativeText, IWindow window)
        {
            return MessageBox.ShowYesNoCancelMessage(largeImage, message, yesText, noText, cancelText, informativeText, window);
        }

        public System.Windows.Forms.DialogResult ShowYesNoCancelWarningMessage(string message)
        {
            return MessageBox.ShowYesNoCancelWarningMessage(message);
        }

        public System.Windows.Forms.DialogResult ShowYesNoQuestionMessage(string message)
        {
            return MessageBox.ShowYesNoQuestionMessage(message, false);
        }

        public ISharePasswordResult ShowYubikeyLogin()
        {
            YubicoLoginViewController dialog = new YubicoLoginViewController();

            if (DialogHelper.RunSheetForController(dialog) != System.Windows.Forms.DialogResult.OK)
                return new SharePasswordResult() { Canceled = true };
            else
            {
                // The same Yubikey value is stored both as Passphrase and as Key. TrustThisDevice
                // comes from the dialog's checkbox state.
                return new SharePasswordResult()
                {
                    Canceled = false,
                    Passphrase = dialog.Yubikey,
                    Key = dialog.Yubikey,
                    TrustThisDevice = dialog.TrustThisDevice
                };
            }
        }

        public IZohoLoginResult ShowZohoLogin()
        {
            ZohoLoginViewController dialog = new ZohoLoginViewController();
            // Only OK returns a password. Any other result returns Cancel with Password left null.
            if (DialogHelper.RunSheetForController(dialog) != System.Windows.Forms.DialogResult.OK)
                return new ZohoLoginResult() {Cancel = true };
            else
            {
                return new ZohoLoginResult() { Cancel = false, Password = dialog.Password };
            }
        }

        public void Sleep(int sleepTime)
        {
                    // Blocks the calling thread for sleepTime milliseconds. Thread.Sleep throws
                    // ArgumentOutOfRangeException for negative values other than -1 (infinite).
                    Thread.Sleep(sleepTime);
        }

        public void TryClose(Guid connectionID)
        {
            // Scans the MDI children of the main form and of every embedded view window.
            // Enumerable.Union drops duplicates, so MainForm is not scanned twice if it also
            // appears in Views. At most one view is closed: the first embedded connection whose ID
            // matches. If nothing matches, nothing happens.
            foreach (Forms.IForm form in Enumerable.Union(new Forms.IForm[] { MainForm }, EmbeddedViewManager.Views))
            {
                foreach (Forms.IForm subForm in form.MdiChildren)
                {
                    if (subForm is Daldevel.RemoteDesktopManager.Managers.IEmbeddedContainerView containerView)
                    {
                        if (containerView.IsEmbeddedConnection)
                        {
                            var connection = containerView.Connection;

                            // connection?.ID is a nullable Guid, so a view without a connection
                            // yields null, which never equals connectionID.
                            if (connection?.ID == connectionID)
                            {
                                // Returning right after closing also stops the loop from
                                // enumerating MdiChildren after the closed view has been removed.
                                Daldevel.RemoteDesktopManager.Managers.EmbeddedViewManager.Close(containerView);
                                return;
                            }
                        }
                    }
                }
            }
        }

        public void TryFocus(Business.Connection connection)
        {
            // The predicate picks the view whose connection ID matches. Views with no connection
            // return false, so they are never focused.
            EmbeddedViewManager.FocusEmbeddedView(view =>
            {
                if (view.Connection is { } existing)
                {
                    if (existing.ID == connection.ID)
                        return true;
                }
                return false;
            });
        }

        public bool UnlockUI()
        {
            // Requires MainForm to implement Forms.IMainForm. Otherwise the cast throws
            // InvalidCastException. Returns whatever Unlock reports.
            return ((Forms.IMainForm)MainForm).Unlock();
        }

        public void UpdateNavigationTabLocation()
        {
            MainForm.UpdateNavigationTabLocation();
        }

        /// <summary>
        /// Same scan as TryClose, with three differences: it does not require IsEmbeddedConnection,
        /// it skips dashboard views, and it returns the matching view instead of closing it.
        /// Returns null when no view holds a connection with the same ID.
        /// </summary>
        internal static IEmbeddedContainerView GetContainerView(Business.Connection connection)
        {
            foreach (Forms.IForm form in Enumerable.Union(new Forms.IFormMac[] { MainForm }, EmbeddedViewManager.Views))
            {
                foreach (Forms.IForm subForm in form.MdiChildren)
                {
                    if (subForm is IEmbeddedContainerView containerView)
                    {
                        //protect the quick connect viewer and other tabs that are not connections
                        if (containerView.EmbeddedView is EmbeddedDashboardViewController)
                        {
                            continue;
                        }

                        // Views with no connection are skipped, like views holding a different
                        // connection ID.
                        if (containerView.Connection is { } existing)
                        {
                            if (existing.ID != connection.ID)
                                continue;
                        }
                        else
                            continue;
                        return containerView;
                    }
                }
            }

            return null;
        }

        #region SelectionFromDPS

        /// <summary>
        /// Finds or creates the child node keyed by key under parent. Returns null for a null
        /// parent. Only children whose Tag is a string are compared, so children with other tag
        /// types never match. When a child matches, value is ignored. Example: with children tagged
        /// "A" and "B", key "C" appends a new node showing value and tagged "C". A second call with
        /// "C" returns that node instead of adding a duplicate.
        /// </summary>
        private Client.ITreeListNode GetCatNode(Client.ITreeListNode parent, string key, string value)
        {
            if (parent == null)
                return null;

            foreach (Client.ITreeListNode child in parent.Nodes)
            {
                if (child.Tag != null)
                {
                    if (child.Tag is string)
                    {
                        if (child.Tag.ToString() == key)
                            return child;
                    }
                }
            }

            // The new node gets the key as its Tag so that later calls find it, and image index 0
            // for both normal and selected states.
            Client.ITreeListNode newnode = parent.Nodes.AppendNode(new object[] { value }, parent);
            newnode.Tag = key;
            newnode.ImageIndex = 0;
            newnode.SelectImageIndex = 0;

            return newnode;
        }

        #endregion

        public bool ShowDPSMyAccountSettings()
        {
            // The dialog is pre-filled from the saved DPS settings. Note the constructor order:
            // password before username.
            using (PasswordUserNameMyAccountSettingsViewController vc = new PasswordUserNameMyAccountSettingsViewController(ImageResources.CredentialDPSLarge,
                Properties.BusinessResources.CredentialResolverConnectionType_DPS,
                DataSourceManager.UserSettings.DPSPassword,
                DataSourceManager.UserSettings.DPSUsername))
            {
                // Settings change only on OK. Any other result leaves them untouched and returns
                // false.
                if (DialogHelper.RunSheetForController(vc) == System.Windows.Forms.DialogResult.OK)
                {
                    DataSourceManager.UserSettings.DPSUsername = vc.Username;
                    DataSourceManager.UserSettings.DPSPassword = vc.Password;

                    // Saves once, after both fields are assigned, so the username and password are
                    // stored together.
                    DataSourceManager.SaveUserSettings();
                    return true;
                }
                return false;
            }
        }

        public bool ShowKeeperMyAccountSettings()
        {
            // Same flow as the DPS settings prompt, using the Keeper username and password fields
            // of the user settings.
            using (PasswordUserNameMyAccountSettingsViewController vc = new PasswordUserNameMyAccountSettingsViewController(ImageResources.CredentialKeeperLarge,
                Properties.BusinessResources.CredentialResolverConnectionType_Keeper,
                DataSourceManager.UserSettings.KeeperPassword,
                DataSourceManager.UserSettings.KeeperUsername))
            {
                if (DialogHelper.RunSheetForController(vc) == System.Windows.Forms.DialogResult.OK)
                {
                    DataSourceManager.UserSettings.KeeperUsername = vc.Username;
                    DataSourceManager.UserSettings.KeeperPassword = vc.Password;

                    DataSourceManager.SaveUserSettings();
                    return true;
                }
                return false;
            }
        }

        public bool ShowOnePasswordMyAccountSettings()
        {
            using (OnePasswordMyAccountSettingViewController dialog = new OnePasswordMyAccountSettingViewController())
            {
                // Reports only whether the dialog closed with OK. Nothing is read back from the
                // controller here.
                return DialogHelper.RunSheetForController(dialog) == System.Windows.Forms.DialogResult.OK;
            }
        }

        public OnePassword.Ui.Passcode ShowOnePasswordTwoFactorLogin()
        {
            using (OnePasswordTwoFactorLoginViewController dialog = new OnePasswordTwoFactorLoginViewController())
            {
                // On OK, returns a Passcode built from the authenticator code and the remember-me
                // choice. Otherwise returns null.
                if (DialogHelper.RunSheetForController(dialog) == System.Windows.Forms.DialogResult.OK)
                {
                    return new Passcode(dialog.Authentificator, dialog.RememberMe);
                }

                return null;
            }
        }

        public EntrySummary SelectDpsEntry(IRDMSConnectionDataSource datasource, Guid repositoryId)
        {
            EntrySummary entry = null;

            // SelectedEntry is read inside the using block, before the dialog is disposed. entry
            // stays null unless the result is OK.
            using (SelectDPSEntryViewController dialog = new SelectDPSEntryViewController(datasource, repositoryId))
            {
                if (DialogHelper.RunSheetForController(dialog) == System.Windows.Forms.DialogResult.OK)
                {
                    entry = dialog.SelectedEntry;
                }
            }

            return entry;
        }

        /// <summary>
        /// The private result classes below are plain property bags. Unset properties keep their
        /// defaults: false for flags and null for references.
        /// </summary>
        private class AuthAnvilEntryResult : IAuthAnvilEntryResult
        {
            public Business.CredentialDynamicParameterBrowseResult CredentialDynamicParameter { get; set; }

            public bool IsConnected { get; set; }
        }

        private class AwsCreateConnectionOptionsResult : IAwsCreateConnectionOptionsResult
        {
            public bool Canceled { get; set; }

            public string SelectedHost { get; set; }
        }

        private class ConnectionLogResult : IConnectionLogResult
        {
            public bool Canceled { get; set; }

            public string Message { get; set; }
        }

        /// <summary>
        /// Holds the template ID and one flag per choice the caller reads back when converting with
        /// a template. Canceled marks a dismissed dialog.
        /// </summary>
        private class ConvertWithTemplateResult : IConvertWithTemplateResult
        {
            public bool AddTemplateSubConnections { get; set; }

            public bool Canceled { get; set; }

            public bool ClearCurrentSubConnections { get; set; }

            public bool KeepCredentials { get; set; }

            public bool KeepCustomImage { get; set; }

            public bool KeepDescription { get; set; }

            public bool KeepGroup { get; set; }

            public bool KeepHost { get; set; }

            public bool KeepInformation { get; set; }

            public bool KeepVPN { get; set; }

            public string TemplateID { get; set; }
        }

        /// <summary>
        /// Holds the chosen type descriptor and detail ID. Canceled marks a dismissed dialog.
        /// </summary>
        private class ConvertWithTypeResult : IConvertWithTypeResult
        {
            public bool Canceled { get; set; }

            public string SelectedDetailID { get; set; }

            public Business.ConnectionTypeDescriptor SelectedTypeDescriptor { get; set; }
        }
    }
}
