/*
 * Drives the settings editor for a credit-card data entry. On nib load it sets up ten
 * RDMPasswordView outlets and wires each field's text field, and the view itself, to the
 * controller, the connection model and its DataEntry through Cocoa bindings. A key-value observer
 * on the controller's own CreditCardHideSensitive key keeps the card-number toggle button and text
 * visibility in step with that setting after load. When OK is pressed, OnBeforeOKClick clears the
 * stored card fields if the connection has no credit-card type info; otherwise it defers to the
 * base check. Dispose removes the observer and several bindings before base disposal, and
 * ReleaseDesignerOutlets disposes and nulls every outlet.
 */
using System;
using System.Linq;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Client;
using Client.Controls;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Represents the BaseDataEntrySettingsViewController for credit card.
    /// </summary>
    [Register("CreditCardDataEntrySettingsViewController"), EditorForTypeDescriptor(typeof(DataEntryCreditCardConnectionTypeDescriptor))]
    public class CreditCardDataEntrySettingsViewController : BaseDataEntrySettingsViewController
    {
        #region IBOutlets

        /// <summary>
        /// Outlets are connected from the nib, so they are only usable from AwakeFromNib on;
        /// ReleaseDesignerOutlets disposes each one and sets it back to null.
        /// </summary>
        [Outlet] private RDMPasswordView pvCardNumber { get; set; }
        [Outlet] private RDMPasswordView pvExpirationMonth { get; set; }
        [Outlet] private RDMPasswordView pvExpirationYear { get; set; }
        [Outlet] private RDMPasswordView pvPassword { get; set; }
        [Outlet] private RDMPasswordView pvPin { get; set; }
        [Outlet] private RDMPasswordView pvSecurity { get; set; }
        [Outlet] private RDMPasswordView pvVerifiedBy { get; set; }
        [Outlet] private RDMPasswordView pvValidFromMonth { get; set; }
        [Outlet] private RDMPasswordView pvValidFromYear { get; set; }
        [Outlet] private RDMPasswordView pvSecureCode { get; set; }

        #endregion IBOutlets

        #region Properties

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>The view.</value>
        public new CreditCardDataEntrySettingsView View => (CreditCardDataEntrySettingsView) base.View;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Handle constructor, used when the runtime wraps an existing native instance; it only
        /// forwards to the base.
        /// </summary>
        public CreditCardDataEntrySettingsViewController(nint handle) : base(handle) { }

        /// <summary>
        /// Called when the controller is decoded from an archived nib; all setup waits for
        /// AwakeFromNib.
        /// </summary>
        [Export("initWithCoder:")]
        public CreditCardDataEntrySettingsViewController(NSCoder coder) : base(coder)
        {
            
        }

        /// <summary>
        /// Passes the descriptor, the nib name from Constants and the main bundle to the base,
        /// which loads the view from that nib.
        /// </summary>
        public CreditCardDataEntrySettingsViewController(IConnectionTypeDescriptor descriptor)
            : base(descriptor, Constants.CreditCardDataEntrySettingsViewController, NSBundle.MainBundle)
        {
            
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Runs once the nib's outlets are connected, and sets up each field in turn: option
        /// button, toggle button, optional formatter, then four bindings.
        /// </summary>
        public override void AwakeFromNib()
        {
            // The base setup runs before any outlet or ConnectionModel member is used here.
            base.AwakeFromNib();

            // Registers with context IntPtr.Zero; Dispose removes it with the same key and
            // context, so both must change together.
            this.AddObserver(this, PropertyName.CreditCardHideSensitive, NSKeyValueObservingOptions.New, IntPtr.Zero);

            // CardNumber
            pvCardNumber.ShowOptionButton = false;
            // The toggle button shows only when sensitive data is hidden; for example, a false
            // flag gives no toggle and forces the text visible on the next line.
            pvCardNumber.ShowToggleButton = ConnectionModel.DataEntry.CreditCardHideSensitive;
            if (!ConnectionModel.DataEntry.CreditCardHideSensitive)
                pvCardNumber.TextField.ShowsText = true;
            // With the continuous-update option set to 1, the bound value is pushed on each edit
            // rather than only when editing ends.
            pvCardNumber.TextField.Bind(Constants.Editable.ToNSString(), this, Constants.AlternateText, NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            // Card number and most other fields take their enabled state from the controller's
            // AlternateEditable key.
            pvCardNumber.TextField.Bind(Constants.Enabled.ToNSString(), this, Constants.AlternateEditable, ObjectHelper.NSDictionaryEmpty);
            // The password view's own Value binding points at the connection model's Value key,
            // and every field below repeats this pattern.
            pvCardNumber.Bind(Constants.Value.ToNSString(), ConnectionModel, Constants.Value, ObjectHelper.NSDictionaryEmpty);

            // Valid from Month
            pvValidFromMonth.ShowOptionButton = false;
            pvValidFromMonth.ShowToggleButton = false;
            pvValidFromMonth.TextField.Formatter = new DigitStringFormatter();
            // The month field's value is bound to the card-number text field's value, so it
            // follows that field's content.
            pvValidFromMonth.TextField.Bind(PropertyName.Value.ToNSString(), pvCardNumber.TextField, PropertyName.Value, ObjectHelper.NSDictionaryEmpty);
            // This binding targets DataEntry directly, unlike the expiration fields, which bind to
            // keys on the controller.
            pvValidFromMonth.TextField.Bind(Constants.Editable.ToNSString(), ConnectionModel.DataEntry, Constants.CreditCardValidFromMonth, NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            // The valid-from fields and the secure code use IsEditable for their enabled state,
            // where most other fields use AlternateEditable.
            pvValidFromMonth.TextField.Bind(Constants.Enabled.ToNSString(), this, PropertyName.IsEditable, ObjectHelper.NSDictionaryEmpty);
            pvValidFromMonth.Bind(Constants.Value.ToNSString(), ConnectionModel, Constants.Value, ObjectHelper.NSDictionaryEmpty);

            // Valid from Year
            pvValidFromYear.ShowOptionButton = false;
            pvValidFromYear.ShowToggleButton = false;
            pvValidFromYear.TextField.Formatter = new DigitStringFormatter();
            pvValidFromYear.TextField.Bind(PropertyName.Value.ToNSString(), pvCardNumber.TextField, PropertyName.Value, ObjectHelper.NSDictionaryEmpty);
            pvValidFromYear.TextField.Bind(Constants.Editable.ToNSString(), ConnectionModel.DataEntry, Constants.CreditCardValidFromYear, NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            pvValidFromYear.TextField.Bind(Constants.Enabled.ToNSString(), this, PropertyName.IsEditable, ObjectHelper.NSDictionaryEmpty);
            pvValidFromYear.Bind(Constants.Value.ToNSString(), ConnectionModel, Constants.Value, ObjectHelper.NSDictionaryEmpty);

            // Expiration month
            pvExpirationMonth.ShowOptionButton = false;
            pvExpirationMonth.ShowToggleButton = false;
            pvExpirationMonth.TextField.Formatter = new DigitStringFormatter();
            pvExpirationMonth.TextField.Bind(PropertyName.Value.ToNSString(), pvCardNumber.TextField, PropertyName.Value, ObjectHelper.NSDictionaryEmpty);
            // Binds to the controller's CreditCardExpirationMonth key with continuous updates,
            // matching the card number's option.
            pvExpirationMonth.TextField.Bind(Constants.Editable.ToNSString(), this, Constants.CreditCardExpirationMonth, NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            pvExpirationMonth.TextField.Bind(Constants.Enabled.ToNSString(), this, Constants.AlternateEditable, ObjectHelper.NSDictionaryEmpty);
            pvExpirationMonth.Bind(Constants.Value.ToNSString(), ConnectionModel, Constants.Value, ObjectHelper.NSDictionaryEmpty);

            // Expiration year
            pvExpirationYear.ShowOptionButton = false;
            pvExpirationYear.ShowToggleButton = false;
            pvExpirationYear.TextField.Formatter = new DigitStringFormatter();
            pvExpirationYear.TextField.Bind(PropertyName.Value.ToNSString(), pvCardNumber.TextField, PropertyName.Value, ObjectHelper.NSDictionaryEmpty);
            pvExpirationYear.TextField.Bind(Constants.Editable.ToNSString(), this, Constants.CreditCardExpirationYear, NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            pvExpirationYear.TextField.Bind(Constants.Enabled.ToNSString(), this, Constants.AlternateEditable, ObjectHelper.NSDictionaryEmpty);
            pvExpirationYear.Bind(Constants.Value.ToNSString(), ConnectionModel, Constants.Value, ObjectHelper.NSDictionaryEmpty);

            // Security
            pvSecurity.ShowOptionButton = false;
            pvSecurity.ShowToggleButton = false;
            // The digit formatter is set on the valid-from, expiration and security fields only;
            // pin, password, verified-by and secure code take free text.
            pvSecurity.TextField.Formatter = new DigitStringFormatter();
            pvSecurity.TextField.Bind(PropertyName.Value.ToNSString(), pvCardNumber.TextField, PropertyName.Value, ObjectHelper.NSDictionaryEmpty);
            pvSecurity.TextField.Bind(Constants.Editable.ToNSString(), this, Constants.CreditCardSecurity, NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            pvSecurity.TextField.Bind(Constants.Enabled.ToNSString(), this, Constants.AlternateEditable, ObjectHelper.NSDictionaryEmpty);
            pvSecurity.Bind(Constants.Value.ToNSString(), ConnectionModel, Constants.Value, ObjectHelper.NSDictionaryEmpty);

            // Pin
            pvPin.ShowOptionButton = false;
            pvPin.ShowToggleButton = false;
            pvPin.TextField.Bind(PropertyName.Value.ToNSString(), pvCardNumber.TextField, PropertyName.Value, ObjectHelper.NSDictionaryEmpty);
            pvPin.TextField.Bind(Constants.Editable.ToNSString(), this, Constants.CreditCardPin, NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            pvPin.TextField.Bind(Constants.Enabled.ToNSString(), this, Constants.AlternateEditable, ObjectHelper.NSDictionaryEmpty);
            pvPin.Bind(Constants.Value.ToNSString(), ConnectionModel, Constants.Value, ObjectHelper.NSDictionaryEmpty);

            //Password
            pvPassword.ShowOptionButton = false;
            pvPassword.ShowToggleButton = false;
            pvPassword.TextField.Bind(PropertyName.Value.ToNSString(), pvCardNumber.TextField, PropertyName.Value, ObjectHelper.NSDictionaryEmpty);
            pvPassword.TextField.Bind(Constants.Editable.ToNSString(), this, Constants.Password, NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            pvPassword.TextField.Bind(Constants.Enabled.ToNSString(), this, Constants.AlternateEditable, ObjectHelper.NSDictionaryEmpty);
            pvPassword.Bind(Constants.Value.ToNSString(), ConnectionModel, Constants.Value, ObjectHelper.NSDictionaryEmpty);

            //VerifiedBy
            pvVerifiedBy.ShowOptionButton = false;
            pvVerifiedBy.ShowToggleButton = false;
            pvVerifiedBy.TextField.Bind(PropertyName.Value.ToNSString(), pvCardNumber.TextField, PropertyName.Value, ObjectHelper.NSDictionaryEmpty);
            pvVerifiedBy.TextField.Bind(Constants.Editable.ToNSString(), this, Constants.CreditCardVerifiedBy, NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            pvVerifiedBy.TextField.Bind(Constants.Enabled.ToNSString(), this, Constants.AlternateEditable, ObjectHelper.NSDictionaryEmpty);
            pvVerifiedBy.Bind(Constants.Value.ToNSString(), ConnectionModel, Constants.Value, ObjectHelper.NSDictionaryEmpty);

            // Secure Code
            pvSecureCode.ShowOptionButton = false;
            pvSecureCode.ShowToggleButton = false;
            pvSecureCode.TextField.Bind(PropertyName.Value.ToNSString(), pvCardNumber.TextField, PropertyName.Value, ObjectHelper.NSDictionaryEmpty);
            pvSecureCode.TextField.Bind(Constants.Editable.ToNSString(), this, Constants.CreditCardSecureCode, NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            // Enabled follows IsEditable here, as with the valid-from fields.
            pvSecureCode.TextField.Bind(Constants.Enabled.ToNSString(), this, PropertyName.IsEditable, ObjectHelper.NSDictionaryEmpty);
            pvSecureCode.Bind(Constants.Value.ToNSString(), ConnectionModel, Constants.Value, ObjectHelper.NSDictionaryEmpty);
        }

        /// <summary>
        /// Handles KVO notifications; only the CreditCardHideSensitive key registered in
        /// AwakeFromNib is handled here.
        /// </summary>
        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, nint context)
        {
            // The NSString key path is converted to a managed string so it can be compared by
            // value with the constant.
            if ((string)keyPath == PropertyName.CreditCardHideSensitive)
            {
                pvCardNumber.ShowToggleButton = this.ConnectionModel.DataEntry.CreditCardHideSensitive;
                // Text visibility is always the opposite of the toggle: hiding sensitive data
                // shows the toggle and masks the number, while showing it drops the toggle and
                // reveals the text.
                pvCardNumber.TextField.ShowsText = !pvCardNumber.ShowToggleButton;
                // Returning here keeps the handled key from reaching the base implementation.
                return;
            }
            // Any other key path goes to the base, which handles observations this class did not
            // register.
            base.ObserveValue(keyPath, ofObject, change, context);
        }

        /// <summary>
        /// Called before user validation in OK button.
        /// </summary>
        /// <returns>True if can OK click.</returns>
        public override bool OnBeforeOKClick()
        {
            // FirstOrDefault returns null when no type info has
            // DataEntryConnectionType.CreditCard, meaning credit card is not among the entry's
            // types.
            if (ConnectionModel.Connection.DataEntry.ConnectionTypeInfos.FirstOrDefault(c => c.DataEntryConnectionType == DataEntryConnectionType.CreditCard) == null)
            {
                // Without a credit-card type, these stored card values are reset to empty strings
                // so the model keeps none of them.
                ConnectionModel.DataEntry.CreditCardOwner = string.Empty;
                ConnectionModel.DataEntry.CreditCardNumber = string.Empty;
                ConnectionModel.DataEntry.CreditCardSecurity = string.Empty;
                ConnectionModel.DataEntry.CreditCardExpirationMonth = string.Empty;
                ConnectionModel.DataEntry.CreditCardExpirationYear = string.Empty;
                ConnectionModel.DataEntry.CreditCardType = string.Empty;
                ConnectionModel.DataEntry.CreditCardPin = string.Empty;
                // Resets the hide flag as well, so the next credit-card entry starts with the
                // number shown.
                ConnectionModel.DataEntry.CreditCardHideSensitive = false;
                // Returns true at once, so the base OK checks are skipped for an entry with no
                // credit-card type.
                return true;
            }
            
            // With a credit-card type present, the base class decides whether OK may proceed.
            return base.OnBeforeOKClick();
        }

        /// <summary>
        /// Undoes the observer and text-field bindings before the base releases the controller, so
        /// nothing stays bound to a disposed object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Must match the AddObserver call in AwakeFromNib in observer, key path and context.
            this.RemoveObserver(this, PropertyName.CreditCardHideSensitive, IntPtr.Zero);

            // For the card number, only the editable and enabled bindings are removed here.
            this.pvCardNumber.TextField.Unbind(Constants.Editable.ToNSString());
            this.pvCardNumber.TextField.Unbind(Constants.Enabled.ToNSString());

            // The value binding to the card-number text field is removed first, then editable and
            // enabled.
            this.pvExpirationMonth.TextField.Unbind(PropertyName.Value.ToNSString());
            this.pvExpirationMonth.TextField.Unbind(Constants.Editable.ToNSString());
            this.pvExpirationMonth.TextField.Unbind(Constants.Enabled.ToNSString());

            this.pvExpirationYear.TextField.Unbind(PropertyName.Value.ToNSString());
            this.pvExpirationYear.TextField.Unbind(Constants.Editable.ToNSString());
            this.pvExpirationYear.TextField.Unbind(Constants.Enabled.ToNSString());

            this.pvSecurity.TextField.Unbind(PropertyName.Value.ToNSString());
            this.pvSecurity.TextField.Unbind(Constants.Editable.ToNSString());
            this.pvSecurity.TextField.Unbind(Constants.Enabled.ToNSString());

            this.pvPin.TextField.Unbind(PropertyName.Value.ToNSString());
            this.pvPin.TextField.Unbind(Constants.Editable.ToNSString());
            this.pvPin.TextField.Unbind(Constants.Enabled.ToNSString());

            this.pvPassword.TextField.Unbind(PropertyName.Value.ToNSString());
            this.pvPassword.TextField.Unbind(Constants.Editable.ToNSString());
            this.pvPassword.TextField.Unbind(Constants.Enabled.ToNSString());

            this.pvVerifiedBy.TextField.Unbind(PropertyName.Value.ToNSString());
            this.pvVerifiedBy.TextField.Unbind(Constants.Editable.ToNSString());
            this.pvVerifiedBy.TextField.Unbind(Constants.Enabled.ToNSString());


            // Base disposal runs last, after the unbinding above has used the outlets.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Disposes each outlet that is set and clears the reference, so a second call finds nulls
        /// and does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            // The null check skips outlets that were never connected or were already released.
            if (pvCardNumber != null)
            {
                pvCardNumber.Dispose();
                pvCardNumber = null;
            }

            if (pvExpirationMonth != null)
            {
                pvExpirationMonth.Dispose();
                pvExpirationMonth = null;
            }

            if (pvExpirationYear != null)
            {
                pvExpirationYear.Dispose();
                pvExpirationYear = null;
            }

            if (pvPassword != null)
            {
                pvPassword.Dispose();
                pvPassword = null;
            }

            if (pvPin != null)
            {
                pvPin.Dispose();
                pvPin = null;
            }

            if (pvSecurity != null)
            {
                pvSecurity.Dispose();
                pvSecurity = null;
            }

            if (pvVerifiedBy != null)
            {
                pvVerifiedBy.Dispose();
                pvVerifiedBy = null;
            }

            if (pvValidFromMonth != null)
            {
                pvValidFromMonth.Dispose();
                pvValidFromMonth = null;
            }

            if (pvValidFromYear != null)
            {
                pvValidFromYear.Dispose();
                pvValidFromYear = null;
            }

            if (pvSecureCode != null)
            {
                pvSecureCode.Dispose();
                pvSecureCode = null;
            }
        }

        #endregion Methods
    }
}
