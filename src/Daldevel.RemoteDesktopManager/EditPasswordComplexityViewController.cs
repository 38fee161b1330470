/*
 * Defines a nib-backed view and a controller for editing a PasswordComplexity policy. The
 * controller always works on its own copy. That copy is either a new policy with a fresh GUID or a
 * field-by-field copy of the one passed in. The copy is wrapped lazily in a
 * PasswordComplexityModel exported for Cocoa bindings. AwakeFromNib binds the host dialog's OK
 * button to a value on that model through IsNotNullNorEmptyTransformer, then fills in the header.
 * AllowNameChange raises KVO notifications so bound controls can react.
 */
using System;
using Foundation;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Registered under this name so the nib can instantiate it; it adds no behaviour to BaseView.
    /// </summary>
    [Register("EditPasswordComplexityView")]
    public class EditPasswordComplexityView : BaseView
    {
        public EditPasswordComplexityView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public EditPasswordComplexityView(NSCoder coder) : base(coder)
        {
        }

        #region Memory Management
        /// <summary>
        /// The view has no outlets, so there is nothing to release.
        /// </summary>
        void DisposeOutlet()
        {

        }
        #endregion
    }

    [Register("EditPasswordComplexityViewController")]
    public class EditPasswordComplexityViewController : BaseViewController
    {
        /// <summary>
        /// The controller's private working copy, set only by the two explicit constructors; the
        /// handle and coder constructors leave it null.
        /// </summary>
        private readonly PasswordComplexity _passwordComplexity;
        /// <summary>
        /// Created on first read of PasswordComplexityModel rather than in a constructor.
        /// </summary>
        private PasswordComplexityModel _passwordComplexityModel;

        #region IBOutlet
        #pragma warning disable 0649
        [Outlet]
        private HeaderView hvHeaderView { get; set; }
        #pragma warning restore 0649
        #endregion

        #region Constructors

        public EditPasswordComplexityViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public EditPasswordComplexityViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// A new policy: only the ID is set, to a new GUID string, and every other field keeps its
        /// default.
        /// </summary>
        public EditPasswordComplexityViewController() : base (RecoveredStringTable.Get(65418), NSBundle.MainBundle)
        {
            this._passwordComplexity = new PasswordComplexity();
            this._passwordComplexity.ID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Copies the ID, the name and the five minimum counts, so edits in the dialog never touch
        /// the argument; a null argument throws NullReferenceException.
        /// </summary>
        public EditPasswordComplexityViewController(PasswordComplexity passwordComplexity) : base (RecoveredStringTable.Get(65418), NSBundle.MainBundle)
        {
            this._passwordComplexity = new PasswordComplexity();
            this._passwordComplexity.ID = passwordComplexity.ID;
            this._passwordComplexity.MinimumLengthCount = passwordComplexity.MinimumLengthCount;
            this._passwordComplexity.MinimumLowerCaseCount = passwordComplexity.MinimumLowerCaseCount;
            this._passwordComplexity.MinimumNumericCount = passwordComplexity.MinimumNumericCount;
            this._passwordComplexity.MinimumSymbolCount = passwordComplexity.MinimumSymbolCount;
            this._passwordComplexity.MinimumUpperCaseCount = passwordComplexity.MinimumUpperCaseCount;
            this._passwordComplexity.Name = passwordComplexity.Name;
        }

        #endregion

        /// <summary>
        /// Defaults to true and is exported so nib bindings can read it.
        /// </summary>
        private Boolean _allowNameChange = true;

        [Export("allowNameChange")]
        public bool AllowNameChange
        {
            get
            {
                return this._allowNameChange;
            }
            set
            {
                // The will/did pair around the assignment sends the KVO notification that bound
                // controls depend on.
                this.WillChangeValue(RecoveredStringTable.Get(65387));
                this._allowNameChange = value;
                this.DidChangeValue(RecoveredStringTable.Get(65387));
            }
        }

        [Export("passwordComplexityModel")]
        public PasswordComplexityModel PasswordComplexityModel
        {
            get
            {
                // Lazy creation means every later read returns the same instance, so the bindings
                // and the OK button share one model.
                if (this._passwordComplexityModel == null)
                {
                    this._passwordComplexityModel = new PasswordComplexityModel(this._passwordComplexity);
                }

                return this._passwordComplexityModel;
            }
        }

        public new EditPasswordComplexityView View
        {
            get
            {
                return (EditPasswordComplexityView)base.View;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // DialogHost is present only when the controller is hosted in a dialog; otherwise the
            // OK-button binding is skipped.
            if (this.DialogHost != null)
            {
                // The model value passes through IsNotNullNorEmptyTransformer before it reaches
                // the button, so the button tracks whether that value is non-null and non-empty.
                this.DialogHost.OKButton.Bind(RecoveredStringTable.Get(2967).ToNSString(), this.PasswordComplexityModel, RecoveredStringTable.Get(30704), NSDictionary.FromObjectAndKey(new IsNotNullNorEmptyTransformer(), AppkitConstants.NSValueTransformerBindingOption));
            }
            this.hvHeaderView.Image = ImageResources.RibbonCredentialsLarge;
            this.hvHeaderView.Title = UIResources.FrmEditPasswordComplexity_WizardTitle;
        }
        #region Memory Management
        /// <summary>
        /// Disposes the header outlet and sets it to null, so repeated calls do nothing.
        /// </summary>
        void DisposeOutlet()
        {
            if (this.hvHeaderView != null)
            {
                this.hvHeaderView.Dispose();
                this.hvHeaderView = null;
            }
        }
        #endregion
    }
}
