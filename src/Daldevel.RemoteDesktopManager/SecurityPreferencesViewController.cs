/*
 * Backs the macOS security preferences page, where the user picks how the application is locked
 * (no password, own password, or computer password), extra unlock factors, and how offline data is
 * protected. AppKit controls bind through key-value coding to the exported properties; each setter
 * raises the change notifications and sets HasChanges. LoadSettings copies the stored state from
 * Kernel.LockService and OptionManager.Options into those properties. ApplyChanges runs
 * ValidatePasswords, writes everything back, and then reloads the view state through WillAppear.
 * needReload and the previous* and old* fields remember what was loaded, so the code can tell
 * which settings the user actually changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Kernel = Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
    using System.Windows.Forms;
    using Managers;
    using Services;
    using CoreGraphics;
    using Daldevel.Utils;
    using Foundation;
    using Properties;
    using Client;
    using AppKit;
    using Daldevel.RemoteDesktopManager.Business;

    [Register("SecurityPreferencesViewController")]
    public partial class SecurityPreferencesViewController : BasePreferencesViewController
    {
        /// <summary>
        /// Any edit here sets GoogleAuthenticatorSecret to null, so a later ApplyChanges opens the
        /// configuration sheet again and builds a secret for the new account name.
        /// </summary>
        [Export("accountNameOverride")]
        private string GoogleAuthenticatorAccountNameOverride
        {
            get { return this.accountNameOverride; }
            set
            {
                this.WillChangeValue("accountNameOverride");
                this.accountNameOverride = value;
                this.GoogleAuthenticatorSecret = null;
                this.DidChangeValue("accountNameOverride");
                this.HasChanges = true;
            }
        }

        /// <summary>
        /// LoadSettings writes this backing field directly, so loading the stored name does not
        /// wipe the secret it has just loaded.
        /// </summary>
        string accountNameOverride;

        /// <summary>
        /// Applied only when the application password itself changes; ValidatePasswords also asks
        /// for the password whenever this flag differs from the stored option.
        /// </summary>
        [Export("encryptWithApplicationPassword")]
        private bool EncryptWithApplicationPassword
        {
            get { return this.encryptWithApplicationPassword; }
            set
            {
                this.WillChangeValue("encryptWithApplicationPassword");
                this.encryptWithApplicationPassword = value;
                this.DidChangeValue("encryptWithApplicationPassword");
                this.HasChanges = true;
            }
        }

        /// <summary>
        /// ApplyChanges stores whatever value this field holds in the options at that time.
        /// </summary>
        bool encryptWithApplicationPassword;
        /// <summary>
        /// True when the state that was loaded or last applied used the application password.
        /// ValidatePasswords then lets the password field stay empty if nothing else changed.
        /// </summary>
        bool previousEncryptWithApplicationPassword;

        public SecurityPreferencesViewController(NSCoder coder)
            : base(coder)
        {
        }

        public SecurityPreferencesViewController()
            : base("Preferences/View/SecurityPreferencesView")
        {
        }

        [Outlet]
        NSButton butApply { get; set; }

        /// <summary>
        /// The dialog starts with the current iteration count. The page is marked changed only if
        /// the confirmed value differs from the one that was loaded, so reopening the dialog and
        /// keeping the same number leaves HasChanges untouched.
        /// </summary>
        [Action("butAdvancedOptionsClick:")]
        private void AdvancedOptionsClick(NSObject sender)
        {
            using (var controller = new AdvancedApplicationPasswordViewController(this.Iterations))
            {
                if (controller.ShowDialog() == DialogResult.OK)
                {
                    this.Iterations = controller.Iterations;
                    if (this.Iterations != oldIterationCount)
                    {
                        this.HasChanges = true;
                    }
                }
            }
        }

        /// <summary>
        /// The configuration sheet reads the account name from the global options. The edited name
        /// is put there only while the sheet is open, and the stored value is restored afterwards,
        /// so nothing is saved until ApplyChanges.
        /// </summary>
        [Action("butConfigureClick:")]
        private void ConfigureClickAction(NSObject sender)
        {
            var accountNameOverride = OptionManager.Options.GoogleAuthenticatorAccountNameOverride;
            OptionManager.Options.GoogleAuthenticatorAccountNameOverride = this.GoogleAuthenticatorAccountNameOverride;
            this.SetGoogleAuthenticatorSecret();
            OptionManager.Options.GoogleAuthenticatorAccountNameOverride = accountNameOverride;
            this.HasChanges = true;
        }

        /// <summary>
        /// Disposes each outlet that was connected and sets it to null, so a second call does
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (this.butApply != null)
            {
                this.butApply.Dispose();
                this.butApply = null;
            }

            if (this.butRevert != null)
            {
                this.butRevert.Dispose();
                this.butRevert = null;
            }

            if (this.chkPromptForOfflineAccess != null)
            {
                this.chkPromptForOfflineAccess.Dispose();
                this.chkPromptForOfflineAccess = null;
            }

            if (this.rbxApplicationPassword != null)
            {
                this.rbxApplicationPassword.Dispose();
                this.rbxApplicationPassword = null;
            }

            if (this.rbxComputerPassword != null)
            {
                this.rbxComputerPassword.Dispose();
                this.rbxComputerPassword = null;
            }

            if (this.rbxDefaultSecurity != null)
            {
                this.rbxDefaultSecurity.Dispose();
                this.rbxDefaultSecurity = null;
            }

            if (this.rbxEnhancedSecurity != null)
            {
                this.rbxEnhancedSecurity.Dispose();
                this.rbxEnhancedSecurity = null;
            }

            if (this.rbxNoApplicationPassword != null)
            {
                this.rbxNoApplicationPassword.Dispose();
                this.rbxNoApplicationPassword = null;
            }

            if (this.svSecurityPreferences != null)
            {
                this.svSecurityPreferences.Dispose();
                this.svSecurityPreferences = null;
            }

            if (this.txtApplicationPassword != null)
            {
                this.txtApplicationPassword.Dispose();
                this.txtApplicationPassword = null;
            }

            if (this.txtConfirmApplicationPassword != null)
            {
                this.txtConfirmApplicationPassword.Dispose();
                this.txtConfirmApplicationPassword = null;
            }

            if (this.txtConfirmEnhancedSecurityPassword != null)
            {
                this.txtConfirmEnhancedSecurityPassword.Dispose();
                this.txtConfirmEnhancedSecurityPassword = null;
            }

            if (this.txtEnhancedSecurityPassword != null)
            {
                this.txtEnhancedSecurityPassword.Dispose();
                this.txtEnhancedSecurityPassword = null;
            }
        }

        [Outlet]
        NSButton butRevert { get; set; }

        [Outlet]
        NSButton chkPromptForOfflineAccess { get; set; }

        /// <summary>
        /// The iteration count read from the stored encryption info by LoadSettings. ApplyChanges
        /// compares Iterations against it to see whether encryption info must be rebuilt.
        /// </summary>
        private int oldIterationCount { get; set; }

        /// <summary>
        /// This value is derived, so KeyPathsForValuesAffectingIsApplicationPasswordSelected tells
        /// bindings to re-read it whenever applicationPasswordType changes.
        /// </summary>
        [Export("isApplicationPasswordSelected")]
        public bool IsApplicationPasswordSelected
        { get { return this.SelectedApplicationPasswordType == ApplicationPasswordType.ApplicationPassword; } }

        [Export("isEnchancedSecuritySelected")]
        public bool IsEnchancedSecuritySelected
        { get { return this.SelectedOfflineSecurity == OfflineSecurity.EnhancedSecurity; } }

        /// <summary>
        /// Holds the key from LoadSettings or from the configuration sheet. A null or empty value
        /// makes ApplyChanges open the sheet before saving.
        /// </summary>
        public string GoogleAuthenticatorSecret { get; set; }

        public override NSImage Icon
        {
            get { return Resources.SettingsSecurityLarge; }
        }

        /// <summary>
        /// Used as the iteration count when a new application password is saved or encryption info
        /// is rebuilt. It defaults to 1000 when no encryption info is stored.
        /// </summary>
        public int Iterations { get; set; }

        /// <summary>
        /// This setter and the two enum setters below only notify and set HasChanges when the value
        /// actually changes. The other setters do so on every assignment.
        /// </summary>
        [Export("promptForOfflineAccess")]
        public bool PromptForOfflineAccess
        {
            get { return this.promptForOfflineAccess; }
            set
            {
                if (value != this.promptForOfflineAccess)
                {
                    this.WillChangeValue("promptForOfflineAccess");
                    this.promptForOfflineAccess = value;
                    this.DidChangeValue("promptForOfflineAccess");
                    this.HasChanges = true;
                }
            }
        }

        bool promptForOfflineAccess;

        [Export("applicationPasswordType")]
        public ApplicationPasswordType SelectedApplicationPasswordType
        {
            get { return this.applicationPasswordType; }
            set
            {
                if (value != this.applicationPasswordType)
                {
                    this.WillChangeValue("applicationPasswordType");
                    this.applicationPasswordType = value;
                    this.DidChangeValue("applicationPasswordType");
                    this.HasChanges = true;
                }
            }
        }

        ApplicationPasswordType applicationPasswordType;

        [Export("offlineSecurity")]
        public OfflineSecurity SelectedOfflineSecurity
        {
            get { return this.offlineSecurity; }
            set
            {
                if (value != this.offlineSecurity)
                {
                    this.WillChangeValue("offlineSecurity");
                    this.offlineSecurity = value;
                    this.DidChangeValue("offlineSecurity");
                    this.HasChanges = true;
                }
            }
        }

        OfflineSecurity offlineSecurity;

        [Outlet]
        NSButton rbxApplicationPassword { get; set; }

        [Outlet]
        NSButton rbxComputerPassword { get; set; }

        [Outlet]
        NSButton rbxDefaultSecurity { get; set; }

        [Outlet]
        NSButton rbxEnhancedSecurity { get; set; }

        [Outlet]
        NSButton rbxNoApplicationPassword { get; set; }

        public SecurityPreferencesView View { get { return (SecurityPreferencesView)base.View; } }

        [Outlet]
        NSScrollView svSecurityPreferences { get; set; }

        [Outlet]
        NSSecureTextField txtApplicationPassword { get; set; }

        [Outlet]
        NSSecureTextField txtConfirmApplicationPassword { get; set; }

        [Outlet]
        NSSecureTextField txtConfirmEnhancedSecurityPassword { get; set; }

        [Outlet]
        NSSecureTextField txtEnhancedSecurityPassword { get; set; }

        /// <summary>
        /// Set by controlTextDidChange when the user types in the main password field, and cleared
        /// after a successful apply.
        /// </summary>
        protected bool ApplicationPasswordChanged { get; set; }
        protected bool OfflinePasswordChanged { get; set; }

        /// <summary>
        /// Stored only as a key in LockService: turning this off saves an empty key.
        /// </summary>
        [Export("requireGoogleAuthenticator")]
        private bool RequireGoogleAuthenticator
        {
            get { return this.requireGoogleAuthenticator; }
            set
            {
                this.WillChangeValue("requireGoogleAuthenticator");
                this.requireGoogleAuthenticator = value;
                this.DidChangeValue("requireGoogleAuthenticator");
                this.HasChanges = true;
            }
        }

        private bool requireGoogleAuthenticator;

        [Export("requiresTouchIDAuthentication")]
        private bool RequiresTouchIDAuthentication
        {
            get { return this.requiresTouchIDAuthentication; }
            set
            {
                this.WillChangeValue("requiresTouchIDAuthentication");
                this.requiresTouchIDAuthentication = value;
                this.DidChangeValue("requiresTouchIDAuthentication");
                this.HasChanges = true;
            }
        }
        bool requiresTouchIDAuthentication;

        [Export("requireYubikeyAuthentication")]
        private bool RequireYubikeyAuthentication
        {
            get { return this.requireYubikeyAuthentication; }
            set
            {
                this.WillChangeValue("requireYubikeyAuthentication");
                this.requireYubikeyAuthentication = value;
                this.DidChangeValue("requireYubikeyAuthentication");
                this.HasChanges = true;
            }
        }
        bool requireYubikeyAuthentication;

        /// <summary>
        /// Read-only and evaluated lazily. Before Sierra it is false without querying. From Sierra
        /// on, the first read asks LocalAuthenticationHelper and caches the result for the lifetime
        /// of the controller.
        /// </summary>
        [Export("supportsTouchID")]
        private bool SupportsTouchID
        {
            get
            {
                if (!this.supportsTouchID.HasValue)
                {
                    if (SystemHelper.GetOSXVersion() >= SystemHelper.OSXSierra)
                    {
                        var result = LocalAuthenticationHelper.CanEvaluatePolicy(true);
                        this.supportsTouchID = result.HasSucceeded;
                    }
                    else
                    {
                        this.supportsTouchID = false;
                    }
                }

                return this.supportsTouchID.Value;
            }
        }
        bool? supportsTouchID;

        [Export("yubikey")]
        private string Yubikey
        {
            get { return this.yubikey; }
            set
            {
                this.WillChangeValue("yubikey");
                this.yubikey = value;
                this.DidChangeValue("yubikey");
                this.HasChanges = true;
            }
        }

        private string yubikey;

        /// <summary>
        /// The key as loaded. ApplyChanges validates and stores the key only when the edited value
        /// differs from this, so an unchanged key is not re-validated.
        /// </summary>
        private string InitialYubikey { get; set; }

        /// <summary>
        /// Key-value observing calls this by naming convention. It makes observers of
        /// isApplicationPasswordSelected refresh whenever applicationPasswordType changes, for
        /// example to enable the password fields.
        /// </summary>
        [Export("keyPathsForValuesAffectingIsApplicationPasswordSelected")]
        public static NSSet KeyPathsForValuesAffectingIsApplicationPasswordSelected()
        {
            return new NSSet(new[] {"applicationPasswordType"});
        }

        [Export("keyPathsForValuesAffectingIsEnchancedSecuritySelected")]
        public static NSSet KeyPathsForValuesAffectingIsEnchancedSecuritySelected()
        {
            return new NSSet(new[] {"offlineSecurity"});
        }
        
        /// <summary>
        /// Returns false without saving anything if validation fails or a new Yubikey is rejected.
        /// The Touch ID and Yubikey settings are stored before the Google Authenticator step, so
        /// cancelling that sheet does not undo them.
        /// </summary>
        public override bool ApplyChanges()
        {
            if (!this.ValidatePasswords())
                return false;

            // Written before any other setting, because later steps can stop the method early.
            Kernel.LockService.ProtectWithFingerprint = this.RequiresTouchIDAuthentication;

            //YUBIKEY
            if (this.RequireYubikeyAuthentication)
            {
                // Example: a key loaded as "A" and still "A" skips validation. Changing it to "B"
                // must pass YubikeyManager.ValidateKey, or the whole apply stops.
                if (this.Yubikey != InitialYubikey)
                {
                    if (!YubikeyManager.ValidateKey(this.Yubikey))
                    {
                        DialogHelper.ShowValidationMessage(this.View.Window, MsgResources.YubikeyIsInvalid);
                        return false;
                    }

                    Kernel.LockService.Yubikey = this.Yubikey;
                }
            }
            else
            {
                // Turning the Yubikey requirement off is stored as an empty key.
                Kernel.LockService.Yubikey = string.Empty;
            }

            //GOOGLE AUTHENTICATOR
            if (this.RequireGoogleAuthenticator)
            {
                // The secret is empty on first enable or after the account name was edited. The
                // sheet is then opened now, and if it is cancelled an empty key is stored rather
                // than leaving the apply unfinished.
                if (string.IsNullOrEmpty(this.GoogleAuthenticatorSecret))
                {
                    bool keySaved = this.SetGoogleAuthenticatorSecret();
                    if (keySaved)
                    {
                        Kernel.LockService.GoogleAuthenticatorKey = this.GoogleAuthenticatorSecret;
                    }
                    else
                    {
                        Kernel.LockService.GoogleAuthenticatorKey = string.Empty;
                    }
                }
                else
                {
                    Kernel.LockService.GoogleAuthenticatorKey = this.GoogleAuthenticatorSecret;
                }
            }
            else
            {
                Kernel.LockService.GoogleAuthenticatorKey = string.Empty;
            }
            // The override is stored even when Google Authenticator is turned off.
            OptionManager.Options.GoogleAuthenticatorAccountNameOverride = this.GoogleAuthenticatorAccountNameOverride;

            //APPLICATION PASSWORD
            if (this.SelectedApplicationPasswordType == ApplicationPasswordType.ApplicationPassword)
            {
                // A changed password replaces the stored logon. The encryption flag is set before
                // SaveApplicationLogon runs. If only the iteration count changed, the encryption
                // info is rebuilt from the password already stored.
                if (this.ApplicationPasswordChanged)
                {
                    Kernel.LockService.ClearApplicationLogon();
                    OptionManager.Options.ApplicationPasswordEncrypt = this.EncryptWithApplicationPassword;
                    Kernel.LockService.SaveApplicationLogon(this.txtApplicationPassword.StringValue, this.Iterations);
                }
                else if (this.Iterations != oldIterationCount)
                {
                    AdvancedEncryptionManager.GenerateEncryptionInfo(OptionManager.Options.ApplicationPassword.FromSecureString(), this.Iterations);
                }
            }
            else if (this.SelectedApplicationPasswordType == ApplicationPasswordType.ComputerPassword)
            {
                // Replaces any existing logon with the value LockService provides for the computer
                // password, using a fixed 1000 iterations rather than the Iterations setting.
                Kernel.LockService.ClearApplicationLogon();
                Kernel.LockService.SaveApplicationLogon(Kernel.LockService.IntegratedValue, 1000);
            }
            else
            {
                // With no password selected, only the existing logon is cleared.
                Kernel.LockService.ClearApplicationLogon();
            }

            //OFFLINE SECURITY
            if (OptionManager.Options.OfflineSecurity != this.SelectedOfflineSecurity ||
                !string.IsNullOrEmpty(this.txtEnhancedSecurityPassword.StringValue))
            {
                // Offline security is reworked only if the mode changed or a new enhanced password
                // was typed. ClearOfflineSecured may ask for the current offline password first.
                // If that prompt is cancelled, needReload stays true, this branch is skipped, and
                // HasChanges is left set.
                this.ClearOfflineSecured();
                if (!this.needReload)
                {
                    OptionManager.Options.OfflineSecurity = this.SelectedOfflineSecurity;
                    OptionManager.Options.PromptForOfflineAccess = this.PromptForOfflineAccess;
                    Kernel.OfflineService.ChangeOfflineSecurity(this.SelectedOfflineSecurity, this.txtEnhancedSecurityPassword.StringValue, this.PromptForOfflineAccess);

                    // After enhanced security with a prompt is applied, the next offline change
                    // must again confirm the password through ClearOfflineSecured.
                    this.needReload = this.PromptForOfflineAccess && this.offlineSecurity == OfflineSecurity.EnhancedSecurity;
                    this.HasChanges = false;
                }
            }
            else
            {
                // Nothing to re-encrypt, so only the prompt option is saved.
                OptionManager.Options.PromptForOfflineAccess = this.PromptForOfflineAccess;
                this.HasChanges = false;
            }

            // WillAppear empties all four password fields. The next apply therefore sees empty
            // fields unless the user types again, and ValidatePasswords relies on the flags set
            // below for that case.
            this.WillAppear();
            this.ApplicationPasswordChanged = false;
            this.OfflinePasswordChanged = false;
            // Records the applied mode, so leaving the password field empty on the next apply is
            // allowed when nothing else changed.
            this.previousEncryptWithApplicationPassword = this.SelectedApplicationPasswordType == ApplicationPasswordType.ApplicationPassword;
            return true;
        }

        /// <summary>
        /// The field delegates are set only on the two main password fields, so only typing there
        /// reaches controlTextDidChange. The confirmation fields are compared only during
        /// validation.
        /// </summary>
        public override void AwakeFromNib()
        {
            this.txtApplicationPassword.WeakDelegate = this;
            this.txtEnhancedSecurityPassword.WeakDelegate = this;
            var dico = new Dictionary<NSButton, int>();
            dico.Add(this.rbxNoApplicationPassword, (int)ApplicationPasswordType.NoPassword);
            dico.Add(this.rbxApplicationPassword, (int)ApplicationPasswordType.ApplicationPassword);
            dico.Add(this.rbxComputerPassword, (int)ApplicationPasswordType.ComputerPassword);
            // Each radio button is mapped to the integer value of an enum member, so selecting a
            // button sets applicationPasswordType and changing the property selects the matching
            // button.
            ModelBinder.BindRadioButtonsToEnum(dico, this, "applicationPasswordType");

            var dico2 = new Dictionary<NSButton, int>();
            dico2.Add(this.rbxDefaultSecurity, (int)OfflineSecurity.DefaultSecurity);
            dico2.Add(this.rbxEnhancedSecurity, (int)OfflineSecurity.EnhancedSecurity);
            ModelBinder.BindRadioButtonsToEnum(dico2, this, "offlineSecurity");

            // Settings are loaded after the bindings exist, so the radio buttons show the loaded
            // values.
            this.LoadSettings();

            // needReload starts true only when enhanced offline security with a prompt is already
            // active, which makes the first offline change confirm the current password.
            var needReload = this.PromptForOfflineAccess && this.offlineSecurity == OfflineSecurity.EnhancedSecurity;
            this.needReload = needReload;

            // Runs last, after outlets and settings are in place, because it reads the scroll view
            // and button frames.
            this.ReconfigureView();
            base.AwakeFromNib();
        }
        
        /// <summary>
        /// Confirms the current offline password before offline security is changed. It does
        /// nothing when the stored mode is default security or no confirmation is pending, and
        /// afterwards needReload tells the caller whether to go ahead.
        /// </summary>
        public void ClearOfflineSecured()
        {
            if (OptionManager.Options.OfflineSecurity == OfflineSecurity.DefaultSecurity || !needReload)
                return;

            // Prompts again and again until a correct password, a cancel, or a clear. A wrong
            // password simply shows the prompt once more.
            while (true)
            {
                IOfflinePasswordResult result = Kernel.UIService.ShowOfflinePassword(string.Empty, true);

                if (result.Canceled)
                {
                    // Cancelling leaves confirmation pending, so ApplyChanges skips the offline
                    // change.
                    needReload = true;
                    return;
                }
                // Clearing from the prompt also counts as done, and the change may go ahead.
                if (result.Cleared)
                {
                    needReload = false;
                    return;
                }

                // The typed password is hashed with the encryption service and compared to the
                // stored hash of the offline password.
                if (Kernel.EncryptionService.CreateHash(result.Password) ==
                    OptionManager.Options.OfflinePassword.FromSecureString())
                    break;
            }

            needReload = false;
        }
        /// <summary>
        /// Reloads the stored state over any edits. Text typed in the password fields is left alone
        /// and ApplicationPasswordChanged is not reset.
        /// </summary>
        public override bool RevertChanges()
        {
            this.LoadSettings();
            return true;
        }
        /// <summary>
        /// Shows the configuration sheet. Only an OK result stores the sheet's raw key and returns
        /// true; on cancel, GoogleAuthenticatorSecret keeps its previous value.
        /// </summary>
        public bool SetGoogleAuthenticatorSecret()
        {
            GoogleAuthenticatorConfigurationViewController controller = new GoogleAuthenticatorConfigurationViewController(false);
            if (DialogHelper.RunSheetForController(controller, this.View.Window) == DialogResult.OK)
            {
                this.GoogleAuthenticatorSecret = controller.RawKey;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Clears the typed passwords each time the page is shown and after every successful apply.
        /// </summary>
        public override void WillAppear()
        {
            this.txtApplicationPassword.StringValue = string.Empty;
            this.txtConfirmApplicationPassword.StringValue = string.Empty;
            this.txtEnhancedSecurityPassword.StringValue = string.Empty;
            this.txtConfirmEnhancedSecurityPassword.StringValue = string.Empty;
            base.WillAppear();
            
        }

        protected override void Initialize()
        {
            this.Title = UIResources.gbSecurity;
            base.Initialize();
        }
        /// <summary>
        /// If LockService reports it can lock with the computer password as well as the application
        /// password, the page shows computer password mode. Each setter here marks the page as
        /// changed, so HasChanges is reset at the end.
        /// </summary>
        private void LoadSettings()
        {
            if (Kernel.LockService.CanLockWithApplicationPassword)
            {                        
                if (Kernel.LockService.CanLockWithWindowsPassword)
                {
                    this.SelectedApplicationPasswordType = ApplicationPasswordType.ComputerPassword;
                }
                else
                {
                    // Set before the type and flag, so ValidatePasswords accepts an empty password
                    // field while the loaded mode stays unchanged.
                    this.previousEncryptWithApplicationPassword = true;
                    this.SelectedApplicationPasswordType = ApplicationPasswordType.ApplicationPassword;
                    this.EncryptWithApplicationPassword = OptionManager.Options.ApplicationPasswordEncrypt;
                }
            }
            else
            {
                this.SelectedApplicationPasswordType = ApplicationPasswordType.NoPassword;
            }

            // Yubikey is assigned from InitialYubikey, so both start equal and ApplyChanges sees
            // no change until the user edits the key.
            this.InitialYubikey = Kernel.LockService.Yubikey;
            this.Yubikey = this.InitialYubikey;

            this.GoogleAuthenticatorSecret = Kernel.LockService.GoogleAuthenticatorKey;
            this.RequireYubikeyAuthentication = Kernel.LockService.CanLockWithYubikey;
            this.RequireGoogleAuthenticator = Kernel.LockService.CanLockWithGoogleAuthenticator;

            this.SelectedOfflineSecurity = OptionManager.Options.OfflineSecurity;
            // The prompt setting is written through the field with explicit notifications,
            // bypassing the setter's change check and its HasChanges update.
            this.WillChangeValue("promptForOfflineAccess");
            this.promptForOfflineAccess = OptionManager.Options.PromptForOfflineAccess;
            this.DidChangeValue("promptForOfflineAccess");

            // Written through the field for the same reason: the property setter would null the
            // Google Authenticator secret loaded just above.
            this.WillChangeValue("accountNameOverride");
            this.accountNameOverride = OptionManager.Options.GoogleAuthenticatorAccountNameOverride;
            this.DidChangeValue("accountNameOverride");

            this.RequiresTouchIDAuthentication = Kernel.LockService.ProtectWithFingerprint;

            this.Iterations = GetIterations(OptionManager.Options.EncryptionInfo);
            this.oldIterationCount = this.Iterations;

            // Needed because the property setters above each set HasChanges to true.
            this.HasChanges = false;
        }
        /// <summary>
        /// Fixes the scroll view at 500 points high and shrinks the whole view by the same amount,
        /// so the page keeps a fixed size while the document view keeps its full content height and
        /// can scroll.
        /// </summary>
        private void ReconfigureView()
        {
            var height = this.svSecurityPreferences.Frame.Height;

            // The gap between the scroll view and the buttons is measured before any resizing, so
            // it can be restored afterwards.
            var scrollviewMarginalHeight = this.svSecurityPreferences.Frame.Y - this.butRevert.Frame.Y;
            // Example: a scroll view designed at 800 points gives 300. The outer view shrinks by
            // 300 and the scroll view becomes 500 high.
            var heightDifference = this.svSecurityPreferences.Frame.Size.Height - 500;

            // SetFrameSize changes only the size, so the scroll view's origin Y, and therefore the
            // button Y worked out below, is the same value measured before.
            this.View.SetFrameSize(new CGSize(this.View.Frame.Width, this.View.Frame.Size.Height - heightDifference));
            this.svSecurityPreferences.SetFrameSize(new CGSize(this.View.Frame.Width, 500));

            var view = this.svSecurityPreferences.DocumentView;
            view.SetFrameSize(new CGSize(this.View.Frame.Width, height));
            // Scrolls to y equal to the full original content height.
            view.ScrollPoint(new CGPoint(0, height));

            // Places both buttons the same distance below the scroll view's origin as before.
            var butY = this.svSecurityPreferences.Frame.Y - scrollviewMarginalHeight;
            this.butRevert.SetFrameOrigin(new CGPoint(this.butRevert.Frame.X, butY));
            this.butApply.SetFrameOrigin(new CGPoint(this.butApply.Frame.X, butY));
        }

        /// <summary>
        /// No stored encryption info means not encrypted, and the default count of 1000 is
        /// returned.
        /// </summary>
        private static int GetIterations(string encryptionInfo)
        {
            //not encrypted
            if (string.IsNullOrEmpty(encryptionInfo))
                return 1000;

            var parsingBuffer = new MemoryStream(Convert.FromBase64String(encryptionInfo));
            using (parsingBuffer)
            {
                // The stored data is Base64. Its first byte is skipped, and the next four bytes
                // are read as the iteration count.
                var iop = parsingBuffer.ReadByte();
                var saltBuff = new byte[4];
                var br = parsingBuffer.Read(saltBuff, 0, saltBuff.Length);
                // BitConverter uses the machine's byte order to turn the four bytes into an int.
                return BitConverter.ToInt32(saltBuff, 0);
            }
        }

        /// <summary>
        /// True while changing offline security still requires the current offline password. It is
        /// set in AwakeFromNib, after an apply, and by ClearOfflineSecured.
        /// </summary>
        bool needReload;

        /// <summary>
        /// Checks run in order and stop at the first failure, showing one message. An empty
        /// application password is rejected if the user typed in the field, if application password
        /// mode was not the loaded mode, or if the encryption flag was changed. The same kind of
        /// rule applies to the enhanced offline password.
        /// </summary>
        private bool ValidatePasswords()
        {
            if (this.SelectedApplicationPasswordType == ApplicationPasswordType.ApplicationPassword)
            {
                if (string.IsNullOrEmpty(this.txtApplicationPassword.StringValue))
                {
                    // Example: application password mode was loaded, the user changes only the
                    // Yubikey, and the field stays empty; all three conditions are false, so the
                    // apply continues without a password.
                    if (this.ApplicationPasswordChanged || !this.previousEncryptWithApplicationPassword || this.EncryptWithApplicationPassword != OptionManager.Options.ApplicationPasswordEncrypt)
                    {
                        CommonDialogs.DisplayValidationMessage(MsgResources.TheApplicationMasterPasswordIsRequired, null, this.View.Window);
                        return false;
                    }
                }
            }

            if (this.SelectedApplicationPasswordType == ApplicationPasswordType.ApplicationPassword)
            {
                if (!string.IsNullOrEmpty(this.txtApplicationPassword.StringValue))
                {
                    if (this.txtConfirmApplicationPassword.StringValue != this.txtApplicationPassword.StringValue)
                    {
                        CommonDialogs.DisplayValidationMessage(MsgResources.TheApplicationMasterPasswordDoesNotMatch, null, this.View.Window);
                        return false;
                    }
                }
            }

            // These checks apply only when enhanced offline security is selected.
            if (this.SelectedOfflineSecurity == OfflineSecurity.EnhancedSecurity)
            {
                if (string.IsNullOrEmpty(this.txtEnhancedSecurityPassword.StringValue))
                {
                    // An empty offline password is accepted only when enhanced security is already
                    // the stored mode and nothing was typed in the field.
                    if (this.OfflinePasswordChanged || OptionManager.Options.OfflineSecurity != OfflineSecurity.EnhancedSecurity)
                    {
                        CommonDialogs.DisplayValidationMessage(MsgResources.TheOfflinePasswordIsRequired, null, this.View.Window);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(this.txtEnhancedSecurityPassword.StringValue))
                {
                    if (this.txtConfirmEnhancedSecurityPassword.StringValue != this.txtEnhancedSecurityPassword.StringValue)
                    {
                        CommonDialogs.DisplayValidationMessage(MsgResources.TheOfflinePasswordDoesNotMatch, null, this.View.Window);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The notification's field editor is compared with each password field's current editor to
        /// find which field the user typed in.
        /// </summary>
        [Export("controlTextDidChange:")]
        private void controlTextDidChange(NSNotification notification)
        {
            var applicationPassword = notification.UserInfo["NSFieldEditor"] == this.txtApplicationPassword.CurrentEditor;
            var enhancedSecurity = notification.UserInfo["NSFieldEditor"] == this.txtEnhancedSecurityPassword.CurrentEditor;

            if (applicationPassword)
            {
                this.ApplicationPasswordChanged = true;
                this.HasChanges = true;
            }

            if (enhancedSecurity)
            {
                this.OfflinePasswordChanged = true;
                this.HasChanges = true;
            }
        }
        /// <summary>
        /// The declaration order gives the integer values 0, 1 and 2 that AwakeFromNib maps to the
        /// radio buttons, so reordering the members changes which button selects which mode.
        /// </summary>
        public enum ApplicationPasswordType
        {
            NoPassword,
            ApplicationPassword,
            ComputerPassword
        }
    }    
}
