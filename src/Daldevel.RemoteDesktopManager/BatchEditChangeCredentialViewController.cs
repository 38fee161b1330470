/*
 * A macOS dialog controller for batch-changing the credential settings of connections. It keeps
 * one scratch ConnectionModel and a set of mutually exclusive source flags, exported under
 * Objective-C key names for the view's bindings. The public properties turn those flags into a
 * credential connection ID and user name, password and domain values for the caller to read after
 * the dialog closes. AwakeFromNib wires the bindings, the reset button and two key-value
 * observers, and the observers re-derive which controls are enabled. OnBeforeOKClick then blanks
 * every value that does not belong to the chosen source, so the caller sees only values for that
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Client.Scaffolds;
using Client.Controls;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("BatchEditChangeCredentialViewController")]
    public partial class BatchEditChangeCredentialViewController : BaseViewController
    {
        #region Constructions

        public BatchEditChangeCredentialViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public BatchEditChangeCredentialViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the "BatchEditChangeCredentialView" nib from the main bundle; the outlets below
        /// are filled from that nib.
        /// </summary>
        public BatchEditChangeCredentialViewController() : base("BatchEditChangeCredentialView", NSBundle.MainBundle)
        {
        }


        #endregion

        #region Designer Functions

        [Outlet]
        PasswordQualityView pqvPassword { get; set; }

        [Outlet]
        RDMPasswordView pvPassword { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null; the null checks make a second call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (pqvPassword != null)
            {
                pqvPassword.Dispose();
                pqvPassword = null;
            }

            if (pvPassword != null)
            {
                pvPassword.Dispose();
                pvPassword = null;
            }
        }
        #endregion

        #region Inherited Methods

        /// <summary>
        /// Created when the field is initialised, so it already exists when AwakeFromNib styles it
        /// and when the base dialog reads AdditionalDialogControls.
        /// </summary>
        readonly NSButton _btnReset = new NSButton();

        /// <summary>
        /// Each read builds a new array, but the array always holds this same button instance.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls => new[] { _btnReset };

        /// <summary>
        /// A null result from BrowseCredentials leaves the current choice as it is. Otherwise the
        /// chosen entry is wrapped in a new ConnectionModel and assigned to CredentialConnection,
        /// the key observed from AwakeFromNib.
        /// </summary>
        [Action("butBrowseCredentialsClick:")]
        void BrowseCredentialsClick(NSObject obj)
        {
            var content = ActionManager.BrowseCredentials(Kernel.ConnectionService.CredentialsAndCredentialDataEntries);

            if (content != null)
            {
                batchEditConnection.CredentialConnection = new ConnectionModel(content);
            }
        }

        /// <summary>
        /// Lists only credential groups in single-selection mode. Cancel or an empty selection
        /// returns without touching the model.
        /// </summary>
        [Action("butChangeCredentialConnectionGroupClick:")]
        void ChangeCredentialConnectionGroupClick(NSObject obj)
        {
            var dlg = new SelectGroupController { ShowCredentialGroup = true, ShowSessionGroup = false, AllowsMultipleSelection = false };

            dlg.LoadConnectionList(Kernel.ConnectionService.Credentials);

            if (DialogHelper.RunSheetForController(dlg) == System.Windows.Forms.DialogResult.Cancel || dlg.SelectedNodes.IsNullOrEmpty()) return;

            var sel = string.Empty;

            // Joins the Tag of each selected node that has a parent with "/", and skips parentless
            // (root) nodes. For example, selected nodes tagged "A" and "B" that both have parents
            // give "A/B". If only a root is selected, the group becomes an empty string.
            foreach (var node in dlg.SelectedNodes)
            {
                if (node.ParentNode != null)
                {
                    if (!string.IsNullOrEmpty(sel))
                        sel += "/";

                    sel += node.Tag.ToString();
                }
            }

            batchEditConnection.CredentialConnectionGroup = sel;
        }

        [Action("butClearCredentialDynamicValueClick:")]
        void ClearCredentialDynamicValueClick(NSObject obj)
        {
            // Clearing the description also sets hasDynamicCredential back to false, through the
            // CredentialDynamicDescription observer or the next CredentialTypeChanged.
            batchEditConnection.CredentialDynamicValue = string.Empty;
            batchEditConnection.CredentialDynamicDescription = string.Empty;
        }

        [Action("butSelectDynamicValueClick:")]
        void SelectDynamicValueClick(NSObject obj)
        {
            // A new, empty Connection is passed as the first argument. The second argument is the
            // credential found from the model's CredentialConnectionID, and the third and fourth
            // are the current value and description.
            var cnx = new Connection();

            var parameterResult = Kernel.CredentialTypeService.BrowseDynamicValue(
                cnx,
                ConnectionManager.FindConnection(batchEditConnection.CredentialConnectionID),
                batchEditConnection.CredentialDynamicValue,
                batchEditConnection.CredentialDynamicDescription);

            // A null result or a false Result means nothing was chosen, so the previous dynamic
            // value and description stay in place.
            if (parameterResult == null || !parameterResult.Result)
                return;

            batchEditConnection.CredentialDynamicValue = parameterResult.Value;
            batchEditConnection.CredentialDynamicDescription = parameterResult.Description;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Backing field for the lazily created model below.
        /// </summary>
        ConnectionModel batchEditConnection_;

        /// <summary>
        /// Exported so the nib can bind through the "batchEditConnection" key. The getter creates
        /// the model from a blank Connection on first read, so every property and binding has a
        /// non-null model.
        /// </summary>
        [Export("batchEditConnection")]
        ConnectionModel batchEditConnection
        {
            get
            {
                if (batchEditConnection_ == null)
                    batchEditConnection_ = new ConnectionModel(new Connection());

                return batchEditConnection_;
            }
        }

        public string CredentialConnectionGroup
        {
            get { return batchEditConnection.CredentialConnectionGroup; }
            set
            {
                batchEditConnection.CredentialConnectionGroup = value;
            }
        }

        /// <summary>
        /// Maps the exclusive source flags to an ID, checking them in a fixed order. In explicit
        /// (specified) mode it returns null even if a credential connection is selected. With no
        /// flag set, it returns the selected credential's ID, or null when none is selected.
        /// </summary>
        public string CredentialConnectionID
        {
            get
            {
                if (this.specifiedCredentials)
                    return null;
                if (this.inheritedCredential)
                    return MacUtils.BuiltInConnectionId.Inherited;
                if (this.noCredentials)
                    return MacUtils.BuiltInConnectionId.Prompt;
                if (this.personalCredentials)
                    return MacUtils.BuiltInConnectionId.Personal;
                if (this.privateVaultSearchCredential)
                    return MacUtils.BuiltInConnectionId.PrivateVaultSearch;

                if (batchEditConnection.CredentialConnection == null)
                    return null;

                return batchEditConnection.CredentialConnection.ID.ToString();
            }
            set
            {
                // Always starts in specified mode, which clears the other flags, so a null or
                // empty value means explicit credentials. A built-in ID that matches
                // case-insensitively switches to its own mode.
                specifiedCredentials = true;

                if (string.IsNullOrEmpty(value))
                    return;

                if (StringUtils.AreCaseInsensitiveEquals(MacUtils.BuiltInConnectionId.Inherited, value))
                {
                    this.inheritedCredential = true;
                    return;
                }

                if (StringUtils.AreCaseInsensitiveEquals(MacUtils.BuiltInConnectionId.Prompt, value))
                {
                    this.noCredentials = true;
                    return;
                }

                if (StringUtils.AreCaseInsensitiveEquals(MacUtils.BuiltInConnectionId.Personal, value))
                {
                    this.personalCredentials = true;
                    return;
                }

                if (StringUtils.AreCaseInsensitiveEquals(MacUtils.BuiltInConnectionId.PrivateVaultSearch, value))
                {
                    this.privateVaultSearchCredential = true;
                    return;
                }

                // Any other value is compared with each available credential's ID after
                // upper-casing both. For example, "ab12…" matches an ID of "AB12…". A match
                // switches to repository mode and selects that credential. No match leaves the
                // controller in specified mode.
                foreach (var content in batchEditConnection.AvailableCredentials.ToManagedArray())
                {
                    if (content.ID.ToString().ToUpper() == value.ToUpper())
                    {
                        this.credentialRepository = true;
                        batchEditConnection.CredentialConnection = content;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the model's CredentialConnectionID. CredentialTypeChanged reads that model
        /// property, while the CredentialConnectionID property above derives its ID from the flags.
        /// </summary>
        public string CredentialDynamicConnectionID
        {
            get
            {
                return batchEditConnection.CredentialConnectionID;
            }
            set
            {
                batchEditConnection.CredentialConnectionID = value;
            }
        }

        public string CredentialDynamicDescription
        {
            get
            {
                return batchEditConnection.CredentialDynamicDescription;
            }
            set
            {
                batchEditConnection.CredentialDynamicDescription = value;
            }
        }

        public string CredentialDynamicValue
        {
            get
            {
                return batchEditConnection.CredentialDynamicValue;
            }
            set
            {
                batchEditConnection.CredentialDynamicValue = value;
            }
        }

        public string CredentialPrivateVaultSearchString
        {
            get
            {
                return batchEditConnection.CredentialPrivateVaultSearchString;
            }
            set
            {
                batchEditConnection.CredentialPrivateVaultSearchString = value;
            }
        }

        /// <summary>
        /// Reads return an empty string unless specified mode is on and the domain checkbox is
        /// ticked. Writes always reach the model.
        /// </summary>
        public string Domain
        {
            get
            {
                if (!this.specifiedCredentials) return string.Empty;
                if (!this.hasDomain) return string.Empty;
                return batchEditConnection.Credentials.Domain;
            }
            set
            {
                batchEditConnection.Credentials.Domain = value;
            }
        }

        /// <summary>
        /// Read-only here: the password reaches the model through the text-field binding set up in
        /// AwakeFromNib.
        /// </summary>
        public string Password
        {
            get
            {
                if (!this.specifiedCredentials) return string.Empty;
                if (!this.hasPassword) return string.Empty;
                return batchEditConnection.Credentials.Password;
            }
        }

        /// <summary>
        /// Set to true only by the reset button, just before it closes the dialog with OK. This is
        /// how the caller tells a reset apart from an ordinary OK.
        /// </summary>
        public bool ResetCredentials { get; private set; }

        public string UserName
        {
            get
            {
                if (!this.specifiedCredentials) return string.Empty;
                if (!this.hasUserName) return string.Empty;
                return batchEditConnection.Credentials.UserName;
            }
            set
            {
                batchEditConnection.Credentials.UserName = value;
            }
        }

        public new BatchEditChangeCredentialView View => (BatchEditChangeCredentialView)base.View;
        #endregion

        #region Private Properties

        /// <summary>
        /// The defaults are specified mode with the domain, password and user name checkboxes all
        /// ticked. Every other source flag starts false.
        /// </summary>
        bool canChangeCredentialGroup_;
        bool canSelectFromCredentialList_;
        bool credentialRepository_;
        bool hasDynamicCredential_;
        bool inheritedCredential_;
        bool noCredentials_;
        bool personalCredentials_;
        bool privateVaultSearchCredential_;
        bool hasDomain_ = true;
        bool hasPassword_ = true;
        bool hasUserName_ = true;
        bool specifiedCredentials_ = true;

        /// <summary>
        /// Each exported setter wraps its write in WillChangeValue/DidChangeValue so that bindings
        /// on that key refresh.
        /// </summary>
        [Export("canChangeCredentialGroup")]
        bool canChangeCredentialGroup
        {
            get { return canChangeCredentialGroup_; }
            set
            {
                WillChangeValue("canChangeCredentialGroup");
                canChangeCredentialGroup_ = value;
                DidChangeValue("canChangeCredentialGroup");
            }
        }

        [Export("canSelectFromCredentialList")]
        bool canSelectFromCredentialList
        {
            get { return canSelectFromCredentialList_; }
            set
            {
                WillChangeValue("canSelectFromCredentialList");
                canSelectFromCredentialList_ = value;
                DidChangeValue("canSelectFromCredentialList");
            }
        }

        /// <summary>
        /// Setting true clears every other source flag, which makes the flags behave as a radio
        /// group. Setting false clears nothing else. Because only true cascades, the nested setters
        /// cannot recurse back into this one.
        /// </summary>
        [Export("credentialRepository")]
        bool credentialRepository
        {
            get { return credentialRepository_; }
            set
            {
                WillChangeValue("credentialRepository");
                credentialRepository_ = value;

                if (value)
                {
                    this.specifiedCredentials = false;
                    this.inheritedCredential = false;
                    this.personalCredentials = false;
                    this.noCredentials = false;
                    this.privateVaultSearchCredential = false;
                }
                DidChangeValue("credentialRepository");
            }
        }

        /// <summary>
        /// Unticking also blanks the stored domain, so ticking it again starts from an empty field
        /// and not the old text.
        /// </summary>
        [Export("hasDomain")]
        bool hasDomain
        {
            get { return hasDomain_; }
            set
            {
                WillChangeValue("hasDomain");
                hasDomain_ = value;

                if (!value) batchEditConnection.Credentials.Domain = string.Empty;

                DidChangeValue("hasDomain");
            }
        }

        /// <summary>
        /// True when a dynamic description exists. Both the description observer and
        /// CredentialTypeChanged recompute it.
        /// </summary>
        [Export("hasDynamicCredential")]
        bool hasDynamicCredential
        {
            get { return hasDynamicCredential_; }
            set
            {
                WillChangeValue("hasDynamicCredential");
                hasDynamicCredential_ = value;
                DidChangeValue("hasDynamicCredential");
            }
        }

        /// <summary>
        /// Unticking blanks the stored password, which also empties the bound text field and the
        /// quality view.
        /// </summary>
        [Export("hasPassword")]
        bool hasPassword
        {
            get { return hasPassword_; }
            set
            {
                WillChangeValue("hasPassword");
                hasPassword_ = value;

                if (!value) batchEditConnection.Credentials.Password = string.Empty;

                DidChangeValue("hasPassword");
            }
        }

        /// <summary>
        /// Unticking blanks the stored user name in the same way.
        /// </summary>
        [Export("hasUserName")]
        bool hasUserName
        {
            get { return hasUserName_; }
            set
            {
                WillChangeValue("hasUserName");
                hasUserName_ = value;

                if (!value) batchEditConnection.Credentials.UserName = string.Empty;

                DidChangeValue("hasUserName");
            }
        }

        /// <summary>
        /// Same radio-group rule as credentialRepository: true clears the other five source flags.
        /// </summary>
        [Export("inheritedCredential")]
        bool inheritedCredential
        {
            get { return inheritedCredential_; }
            set
            {
                WillChangeValue("inheritedCredential");
                inheritedCredential_ = value;

                if (value)
                {
                    this.specifiedCredentials = false;
                    this.credentialRepository = false;
                    this.personalCredentials = false;
                    this.noCredentials = false;
                    this.privateVaultSearchCredential = false;
                }
                DidChangeValue("inheritedCredential");
            }
        }

        /// <summary>
        /// Same radio-group rule: true clears every other source flag.
        /// </summary>
        [Export("noCredentials")]
        bool noCredentials
        {
            get { return noCredentials_; }
            set
            {
                WillChangeValue("noCredentials");
                noCredentials_ = value;

                if (value)
                {
                    this.specifiedCredentials = false;
                    this.credentialRepository = false;
                    this.inheritedCredential = false;
                    this.personalCredentials = false;
                    this.privateVaultSearchCredential = false;
                }
                DidChangeValue("noCredentials");
            }
        }

        /// <summary>
        /// Same radio-group rule: true clears every other source flag.
        /// </summary>
        [Export("personalCredentials")]
        bool personalCredentials
        {
            get { return personalCredentials_; }
            set
            {
                WillChangeValue("personalCredentials");
                personalCredentials_ = value;

                if (value)
                {
                    this.specifiedCredentials = false;
                    this.credentialRepository = false;
                    this.inheritedCredential = false;
                    this.noCredentials = false;
                    this.privateVaultSearchCredential = false;
                }
                DidChangeValue("personalCredentials");
            }
        }

        /// <summary>
        /// Same radio-group rule: true clears every other source flag.
        /// </summary>
        [Export("privateVaultSearchCredential")]
        bool privateVaultSearchCredential
        {
            get { return privateVaultSearchCredential_; }
            set
            {
                WillChangeValue("privateVaultSearchCredential");
                privateVaultSearchCredential_ = value;

                if (value)
                {
                    this.credentialRepository = false;
                    this.inheritedCredential = false;
                    this.personalCredentials = false;
                    this.noCredentials = false;
                    this.specifiedCredentials = false;
                }
                DidChangeValue("privateVaultSearchCredential");
            }
        }

        /// <summary>
        /// The default mode. When true, the password view is shown, because its "hidden" binding
        /// negates this key.
        /// </summary>
        [Export("specifiedCredentials")]
        bool specifiedCredentials
        {
            get { return specifiedCredentials_; }
            set
            {
                WillChangeValue("specifiedCredentials");
                specifiedCredentials_ = value;

                if (value)
                {
                    this.credentialRepository = false;
                    this.inheritedCredential = false;
                    this.personalCredentials = false;
                    this.noCredentials = false;
                    this.privateVaultSearchCredential = false;
                }
                DidChangeValue("specifiedCredentials");

            }
        }
        #endregion

        #region Inherited Methods

        /// <summary>
        /// The outlets are connected only from this point on, so all binding and observer setup
        /// happens here.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            pvPassword.ShowOptionButton = true;
            pvPassword.ShowToggleButton = true;

            // "hidden" is bound to specifiedCredentials through the negate transformer, so the
            // password view is visible only in specified mode.
            pvPassword.Bind("hidden".ToNSString(), this, "specifiedCredentials", NSDictionary.FromObjectAndKey(Client.AppkitConstants.NSNegateBooleanTransformerName, Client.AppkitConstants.NSValueTransformerNameBindingOption));
            pvPassword.Bind("enabled".ToNSString(), this, "hasPassword", ObjectHelper.NSDictionaryEmpty);
            // Continuous updates push every keystroke into the model's Password. The quality view,
            // bound to the same key, therefore rates the password as it is typed.
            pvPassword.TextField.Bind("value".ToNSString(), batchEditConnection.Credentials, "Password", NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), Client.AppkitConstants.NSContinuouslyUpdatesValueBindingOption));

            pqvPassword.Bind("Password".ToNSString(), batchEditConnection.Credentials, "Password", ObjectHelper.NSDictionaryEmpty);

            _btnReset.Title = UIResources.butResetCredentials;
            _btnReset.BezelStyle = NSBezelStyle.Rounded;
            _btnReset.Bordered = true;
            _btnReset.Font = NSFont.SystemFontOfSize(13);
            _btnReset.SetButtonType(NSButtonType.MomentaryPushIn);

            // Marks the request as a reset and closes the dialog with OK, which skips the normal
            // OK button.
            _btnReset.Activated += (sender, e) =>
            {
                ResetCredentials = true;
                base.DialogHost.Close(System.Windows.Forms.DialogResult.OK);
            };

            // The observers are registered before the default selection below, so that assignment
            // runs through ObserveValue.
            batchEditConnection.AddObserver(this, "CredentialConnection".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
            batchEditConnection.AddObserver(this, "CredentialDynamicDescription".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);

            // If nothing is selected yet, the first available credential is preselected.
            // FirstOrDefault gives null when the list is empty.
            if (batchEditConnection.CredentialConnection == null)
                batchEditConnection.CredentialConnection = batchEditConnection.AvailableCredentials.ToManagedArray().FirstOrDefault();

            // Called directly as well, because when no assignment happened above, no observer
            // notification triggers it.
            CredentialTypeChanged();
        }

        protected override void Dispose(bool disposing)
        {
            // These removals must match the two AddObserver calls in AwakeFromNib key for key.
            batchEditConnection.RemoveObserver(this, "CredentialConnection", IntPtr.Zero);
            batchEditConnection.RemoveObserver(this, "CredentialDynamicDescription", IntPtr.Zero);

            base.Dispose(disposing);
        }

        /// <summary>
        /// Notifications for other keys, or from objects other than the model, fall through to the
        /// base implementation.
        /// </summary>
        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            if (keyPath == "CredentialConnection")
            {
                if (ofObject == this.batchEditConnection)
                {
                    // A dynamic value belongs to one credential connection, so choosing another
                    // credential discards it before the enabled state is recomputed.
                    this.batchEditConnection.CredentialDynamicValue = string.Empty;
                    this.batchEditConnection.CredentialDynamicDescription = string.Empty;
                    this.CredentialTypeChanged();
                    return;
                }
            }
            else if (keyPath == "CredentialDynamicDescription")
            {
                if (ofObject == this.batchEditConnection)
                {
                    // Keeps the dynamic flag in step with the description whenever the model
                    // changes it.
                    hasDynamicCredential = !string.IsNullOrEmpty(this.batchEditConnection.CredentialDynamicDescription);
                    return;
                }
            }

            base.ObserveValue(keyPath, ofObject, change, context);
        }

        /// <summary>
        /// If the base check fails, the dialog stays open. Otherwise values that do not belong to
        /// the chosen mode are blanked.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;

            // Outside specified mode, the user name, password and domain are blanked so that
            // values typed earlier are not passed on.
            if (!specifiedCredentials)
            {
                batchEditConnection.Credentials.UserName = string.Empty;
                batchEditConnection.Credentials.Password = string.Empty;
                batchEditConnection.Credentials.Domain = string.Empty;
            }

            // Outside repository mode, the dynamic value and description are blanked.
            if (!credentialRepository)
            {
                batchEditConnection.CredentialDynamicValue = string.Empty;
                batchEditConnection.CredentialDynamicDescription = String.Empty;
            }

            return true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Recomputes which controls are enabled from the model's current credential state.
        /// </summary>
        private void CredentialTypeChanged()
        {
            // Group changing is enabled only when CredentialSourceModeValue is present and equals
            // 1, and the model's CredentialConnectionID equals Guid.Empty.ToString(), which is
            // "00000000-0000-0000-0000-000000000000". With mode 1 and the ID of a real credential,
            // the result is false.
            bool credentialRepositoryEnabled =
                this.batchEditConnection != null && 
                this.batchEditConnection.CredentialSourceModeValue != null &&
                this.batchEditConnection.CredentialSourceModeValue.Value == 1 &&
                this.batchEditConnection.CredentialConnectionID == Guid.Empty.ToString();

            canChangeCredentialGroup = credentialRepositoryEnabled;

            // Asks the credential type service whether the current credential ID supports a
            // dynamic value. The second argument is passed as false.
            canSelectFromCredentialList = Kernel.CredentialTypeService.SupportCredentialDynamicValue(
                batchEditConnection.CredentialConnectionID, false);

            hasDynamicCredential = !string.IsNullOrEmpty(this.batchEditConnection.CredentialDynamicDescription);
        }
        #endregion
    }
}
