/*
 * Edits a PMPro credential resolver entry, and all of its values live on
 * ConnectionModel.Credentials. The Browse and Refresh actions validate the entry with
 * CheckInformations, then resolve the local auth token with CheckToken before querying
 * PMProManager or opening a selection window that fills the resource and account names and IDs.
 * Key-value observers added in AwakeFromNib and removed in Dispose clear those four fields when
 * hostCredentialSource changes or promptForCredential is switched on. OnBeforeOKClick runs the
 * full check only when a PMPro entry is not in edit mode.
 */
using System;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
    [EditorForTypeDescriptor(typeof(PMProCredentialResolverConnectionTypeDescriptor))]
    [Register("PMProCredentialSettingsViewController")]
    public partial class PMProCredentialSettingsViewController : BaseSettingsViewController
    {
        public PMProCredentialSettingsViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PMProCredentialSettingsViewController(NSCoder coder) : base(coder)
        {
        }

        public PMProCredentialSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "PMProCredentialSettingsView", NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// The port is merged into the URL's host before the browser opens; any exception is logged
        /// silently instead of being shown.
        /// </summary>
        [Action("butOpenWebsiteClick:")]
        void butOpenWebsiteClick(NSObject sender)
        {
            try
            {
                if (!ValidationHelper.IsValidWebUrl(ConnectionModel.Credentials.PMProWebUrl))
                {
                    Kernel.UIService.ShowErrorMessage(MsgResources.ThisUrlIsInvalid);
                    return;
                }

                ConnectionResult result = Kernel.WebBrowserService.OpenBrowser(BusinessHelper.AddPortToHost(ConnectionModel.Credentials.PMProWebUrl, ConnectionModel.Credentials.PMProPort));
            }
            catch (Exception ex)
            {
                Kernel.LogService.LogSilentError(ex);
            }

        }

        [Action("butRefreshClick:")]
        void butRefreshClick(NSObject sender)
        {
            // Passing false runs every check, so Refresh also needs resource and account IDs to
            // exist already unless the entry prompts for credentials.
            if (!CheckInformations(false))
                return;

            // CheckToken may replace the stored token with its resolved local value before
            // PMProManager uses it.
            if (!CheckToken(ConnectionModel.Connection.Credentials))
                return;

            ConnectionModel.Credentials.PMProResourceName = PMProManager.GetResourceName(ConnectionModel.Connection.Credentials);
            ConnectionModel.Credentials.PMProAccountName = PMProManager.GetAccountName(ConnectionModel.Connection.Credentials);

            // A name that resolves empty has its ID cleared, so no ID is left without a matching
            // name.
            if (string.IsNullOrEmpty(ConnectionModel.Credentials.PMProResourceName))
            {
                ConnectionModel.Credentials.PMProResourceID = string.Empty;
            }

            if (string.IsNullOrEmpty(ConnectionModel.Credentials.PMProAccountName))
            {
                ConnectionModel.Credentials.PMProAccountID = string.Empty;
            }
        }

        public override string DefaultName 
        { 
            // Example: resource "srv01" and account "admin" give "srv01\admin"; if both are empty
            // the result is "\", because Trim removes only whitespace.
            get { return (ConnectionModel.Credentials.PMProResourceName + "\\" + ConnectionModel.Credentials.PMProAccountName).Trim(); }  
        }

        [Export("useMyAccountSettings")]
        public bool UseMyAccountSettings
        {
            get { return ConnectionModel.Credentials.CredentialsConnection.HostCredentialSource == CredentialHostResolvingSource.Owner; }
            set 
            {
                WillChangeValue("useMyAccountSettings");
                // true maps to Owner and false maps to Local.
                ConnectionModel.Credentials.CredentialsConnection.HostCredentialSource = value ? CredentialHostResolvingSource.Owner : CredentialHostResolvingSource.Local;
                DidChangeValue("useMyAccountSettings");
            }
        }

        public new PMProCredentialSettingsView View
        {
            get { return (PMProCredentialSettingsView)base.View; }
        }


        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Both observers use a zero context, so ObserveValue tells them apart by key path and
            // by sender.
            ConnectionModel.Credentials.AddObserver(this, "promptForCredential".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
            ConnectionModel.Credentials.AddObserver(this, "hostCredentialSource".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
        }

        protected override void Dispose(bool disposing)
        {
            // These removals pair with the two AddObserver calls in AwakeFromNib.
            ConnectionModel.Credentials.RemoveObserver(this, "promptForCredential", IntPtr.Zero);
            ConnectionModel.Credentials.RemoveObserver(this, "hostCredentialSource", IntPtr.Zero);

            base.Dispose(disposing);
        }
        public override void ObserveValue(NSString keyPath, NSObject control, NSDictionary change, IntPtr context)
        {
            // Only notifications sent by ConnectionModel.Credentials are handled here; any other
            // sender falls through to the base implementation.
            if ((string)keyPath == "promptForCredential")
            {
                if (control == ConnectionModel.Credentials)
                {
                    // Turning prompting off leaves the fields untouched; only turning it on clears
                    // them.
                    if (ConnectionModel.Credentials.PromptForCredential)
                    {
                        ConnectionModel.Credentials.PMProAccountName = string.Empty;
                        ConnectionModel.Credentials.PMProAccountID = string.Empty;
                        ConnectionModel.Credentials.PMProResourceName = string.Empty;
                        ConnectionModel.Credentials.PMProResourceID = string.Empty;
                    }

                    return;
                }
            }
            else if ((string)keyPath == "hostCredentialSource")
            {
                if (control == ConnectionModel.Credentials)
                {
                    ConnectionModel.Credentials.PMProAccountName = string.Empty;
                    ConnectionModel.Credentials.PMProAccountID = string.Empty;
                    ConnectionModel.Credentials.PMProResourceName = string.Empty;
                    ConnectionModel.Credentials.PMProResourceID = string.Empty;
                    return;
                }
            }

            base.ObserveValue(keyPath, control, change, context);
        }

        /// <summary>
        /// Returns false after showing an error when no local token resolves; otherwise it writes
        /// the resolved token back onto the passed credentials.
        /// </summary>
        bool CheckToken(CredentialsConnection c)
        {
            var token = PMProManager.ResolveLocalToken(c.PMProAuthToken);
            if (token == null)
            {
                Kernel.UIService.ShowErrorMessage(MsgResources.TheAccesTokenIsMissingForThisWorkstation);
                return false;
            }

            c.PMProAuthToken = token;

            return true;
        }

        [Action("butBrowseClick:")]
        void butBrowseClick(NSObject sender)
        {
            // Passing true stops after the URL and token checks, so missing IDs don't block
            // browsing; a non-canceled window then supplies all four values.
            if (!CheckInformations(true))
                return;

            if (!CheckToken(ConnectionModel.Connection.Credentials))
                return;

            var credentialWindow = Kernel.UIService.ShowSelectPMProEntry(ConnectionModel.Connection.Credentials);

            if (!credentialWindow.Canceled)
            {
                ConnectionModel.Credentials.PMProResourceName = credentialWindow.ResourceName;
                ConnectionModel.Credentials.PMProResourceID = credentialWindow.ResourceID;
                ConnectionModel.Credentials.PMProAccountName = credentialWindow.AccountName;
                ConnectionModel.Credentials.PMProAccountID = credentialWindow.AccountID;
            }
        }

        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            // Other credential types pass without the PMPro checks.
            if (ConnectionModel.Credentials.CredentialType == CredentialResolverConnectionType.PMPro)
            {
                // In edit mode the entry is accepted without CheckInformations.
                if (ConnectionEditMode != ConnectionEditMode.Edit)
                {
                    if (!CheckInformations(false))
                        return false;
                }

                return true;
            }

            return true; ;
        }

        /// <summary>
        /// Every failing branch shows an error whatever the flag is; true only skips the resource
        /// and account ID check.
        /// </summary>
        bool CheckInformations(bool raiseError)
        {
            if (string.IsNullOrEmpty(ConnectionModel.Credentials.PMProWebUrl))
            {
                Kernel.UIService.ShowErrorMessage(MsgResources.TheServerUrlIsRequired);
                return false;
            }

            // A token is required only when the source is Local; with the owner's account settings
            // an empty token passes.
            if (string.IsNullOrEmpty(ConnectionModel.Credentials.PMProAuthToken) && !UseMyAccountSettings)
            {
                var showError = Kernel.UIService.ShowErrorMessage(MsgResources.AUserNameIsRequired);
                return false;
            }

            if (raiseError)
                return true;

            // When the entry prompts for credentials, the IDs are chosen later, so they are not
            // required here.
            if (!ConnectionModel.Credentials.PromptForCredential)
            {
                if (string.IsNullOrEmpty(ConnectionModel.Credentials.PMProResourceID) || string.IsNullOrEmpty(ConnectionModel.Credentials.PMProAccountID))
                {
                    var showError = Kernel.UIService.ShowErrorMessage(MsgResources.CredentialIsRequired);
                    return false;
                }
            }

            return true;
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
