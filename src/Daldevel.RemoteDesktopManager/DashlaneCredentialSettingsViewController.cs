/*
 * Provides the settings editor for a credential-resolver connection type that stores a vault
 * username, password, UKI and a chosen vault account in ConnectionModel.Credentials. AwakeFromNib
 * binds two password controls to those credentials and to shared state on this controller and
 * model. The browse handler needs a username and password, and a UKI that is either stored or
 * derived. It then opens the vault browser and writes the picked account's Id and Name back. A
 * second handler stores a freshly generated UKI, which the browse handler then uses instead of
 * deriving one. OnBeforeOKClick runs the base validation, then checks the username and entry name,
 * and clears a stored account when list prompting is on.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using Core;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DashlaneCredentialSettingsViewController")]
    [EditorForTypeDescriptor(typeof(DashlaneCredentialResolverConnectionTypeDescriptor))]
    public partial class DashlaneCredentialSettingsViewController : BaseSettingsViewController
    {
        #region IBOutlet
        #pragma warning disable 0649

        /// <summary>
        /// Password control from the nib, configured in AwakeFromNib; its text field edits a
        /// credentials property through a binding.
        /// </summary>
        [Outlet]
        private RDMPasswordView pvPassword { get; set; }

        /// <summary>
        /// Second password control, configured like pvPassword but with its text field bound to a
        /// different credentials key path.
        /// </summary>
        [Outlet]
        private RDMPasswordView pvUKI { get; set; }


        #pragma warning restore 0649 
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public DashlaneCredentialSettingsViewController(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public DashlaneCredentialSettingsViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib named by a string-table entry from the main bundle and hands the edited
        /// connection type's descriptor to the base.
        /// </summary>
        public DashlaneCredentialSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, RecoveredStringTable.Get(65326), NSBundle.MainBundle)
        {
        }



        #endregion

        /// <summary>
        /// Typed view accessor; the cast throws InvalidCastException if the loaded view is any
        /// other class.
        /// </summary>
        public new DashlaneCredentialSettingsView View
        {
            get
            {
                return (DashlaneCredentialSettingsView)base.View;
            }
        }

        public override void AwakeFromNib()
        {
            // Base setup runs first because the bindings below read ConnectionModel supplied by
            // the base controller.
            base.AwakeFromNib();

            this.pvPassword.ShowOptionButton = true;
            this.pvPassword.ShowToggleButton = true;
            // Two-way binding: typing writes straight into ConnectionModel.Credentials, and KVO
            // changes to that property refresh the field.
            this.pvPassword.TextField.Bind(RecoveredStringTable.Get(2939).ToNSString(), this.ConnectionModel.Credentials, RecoveredStringTable.Get(65270), ObjectHelper.NSDictionaryEmpty);
            // These two bindings tie the control to properties on this controller, and the next
            // one to ConnectionModel, using the same key on both sides.
            this.pvPassword.Bind(RecoveredStringTable.Get(2967).ToNSString(), this, RecoveredStringTable.Get(3412), ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind(RecoveredStringTable.Get(3171).ToNSString(), this, RecoveredStringTable.Get(3433), ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind(RecoveredStringTable.Get(2982).ToNSString(), this.ConnectionModel, RecoveredStringTable.Get(2982), ObjectHelper.NSDictionaryEmpty);

            // The three control-level bindings below repeat the pvPassword targets and keys
            // exactly, so both controls follow the same controller and model state.
            this.pvUKI.ShowOptionButton = true;
            this.pvUKI.ShowToggleButton = true;
            this.pvUKI.TextField.Bind(RecoveredStringTable.Get(2939).ToNSString(), this.ConnectionModel.Credentials, RecoveredStringTable.Get(65303), ObjectHelper.NSDictionaryEmpty);
            this.pvUKI.Bind(RecoveredStringTable.Get(2967).ToNSString(), this, RecoveredStringTable.Get(3412), ObjectHelper.NSDictionaryEmpty);
            this.pvUKI.Bind(RecoveredStringTable.Get(3171).ToNSString(), this, RecoveredStringTable.Get(3433), ObjectHelper.NSDictionaryEmpty);
            this.pvUKI.Bind(RecoveredStringTable.Get(2982).ToNSString(), this.ConnectionModel, RecoveredStringTable.Get(2982), ObjectHelper.NSDictionaryEmpty);
        }

        /// <summary>
        /// Each early exit leaves the credentials unchanged; only a successful pick writes to them.
        /// </summary>
        [Action("butBrowseDashlaneAccountsClick:")]
        private void butBrowseDashlaneAccountsClick(NSObject sender)
        {
            var username = this.ConnectionModel.Credentials.DashlaneUsername;
            var password = this.ConnectionModel.Credentials.DashlanePassword;

            // Either value null or empty shows an error and stops before any vault call is made.
            if (String.IsNullOrEmpty(username) || String.IsNullOrEmpty(password))
            {
                var result = Kernel.UIService.ShowErrorMessage(MsgResources.TheCredentialsAreInvalid, false);
                return;
            }

            var uki = this.ConnectionModel.Credentials.DashlaneUKI;

            // A stored UKI wins; otherwise one is derived from username and password for this call
            // only and is never written back to the credentials.
            if (String.IsNullOrEmpty(uki))
            {
                uki = DashlaneHelper.GetUKIFromSettings(username, password);

                if (String.IsNullOrEmpty(uki))
                {
                    var result = Kernel.UIService.ShowErrorMessage(MsgResources.UnableToGetAValidUKI, false);
                    return;
                }
            }

            var dashlaneAccount = DashlaneHelper.BrowseVault(username, password, uki);

            // A null result is treated as nothing picked, so the handler returns with no message.
            if (dashlaneAccount == null)
            {
                return;
            }

            // Both Id and Name are stored; OnBeforeOKClick later requires the Name unless list
            // prompting is on.
            this.ConnectionModel.Credentials.DashlaneAccountID = dashlaneAccount.Id;
            this.ConnectionModel.Credentials.DashlaneAccountName = dashlaneAccount.Name;
        }


        /// <summary>
        /// Only the username is needed; an empty username or an empty generated UKI returns
        /// silently.
        /// </summary>
        [Action("butGetNewUKIClick:")]
        private void butGetNewUKIClick(NSObject sender)
        {
            var username = this.ConnectionModel.Credentials.DashlaneUsername;

            if (String.IsNullOrEmpty(username))
            {
                return;
            }

            var uki = DashlaneHelper.GenerateNewUKI(username);

            if (String.IsNullOrEmpty(uki))
            {
                return;
            }

            // Replaces any existing UKI, and the browse handler will then use it instead of
            // deriving one.
            this.ConnectionModel.Credentials.DashlaneUKI = uki;
        } 


        #region Memory Management
        /// <summary>
        /// Disposes each outlet and sets it to null, so a second call skips both.
        /// </summary>
        void DisposeOutlet()
        {
            if (this.pvPassword != null)
            {
                this.pvPassword.Dispose();
                this.pvPassword = null;
            }
            if (this.pvUKI != null)
            {
                this.pvUKI.Dispose();
                this.pvUKI = null;
            }
        }
        #endregion

        /// <summary>
        /// Returning false keeps the dialog open after the message; the extra checks apply only
        /// when the connection's credential type is Dashlanev2.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;

            if (this.ConnectionModel.Connection.Credentials.CredentialType == CredentialResolverConnectionType.Dashlanev2)
            {
                // In Shared edit mode the username is not required.
                if (this.ConnectionEditMode != ConnectionEditMode.Shared)
                {
                    if (String.IsNullOrEmpty(this.ConnectionModel.Credentials.DashlaneUsername))
                    {
                        Kernel.UIService.ShowValidationMessage(MsgResources.RequiredDashlaneUsername);
                        return false;
                    }
                }

                if (this.ConnectionEditMode != ConnectionEditMode.Shared)
                {
                    // The entry name is required only when the user is not prompted with a list on
                    // each use.
                    if (!this.ConnectionModel.Credentials.DashlaneAlwaysPromptWithList)
                    {
                        if (String.IsNullOrEmpty(this.ConnectionModel.Credentials.DashlaneAccountName))
                        {
                            Kernel.UIService.ShowValidationMessage(MsgResources.RequiredDashlaneEntryName);
                            return false;
                        }
                    }
                }

                // These lines use ConnectionModel.Connection.Credentials rather than the
                // ConnectionModel.Credentials the bindings edit; with list prompting on, any
                // stored account Id and Name are blanked.
                if (this.ConnectionModel.Connection.Credentials.DashlaneAlwaysPromptWithList)
                {
                    this.ConnectionModel.Connection.Credentials.DashlaneAccountName = String.Empty;
                    this.ConnectionModel.Connection.Credentials.DashlaneAccountID = String.Empty;
                }
            }

            return true;
        }
    }
}
