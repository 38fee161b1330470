/*
 * Runs a dialog that creates or shows one named value held in a DataEntryOtherValueModel. The
 * third constructor sets the model and the new and editable flags, which must be in place before
 * the view loads. LoadView uses IsNew to label the dialog buttons, and AwakeFromNib uses
 * IsEditable and the model's IsProtected flag to wire the password field. Edits reach the model
 * through bindings, and OnBeforeOKClick only checks that a name and a value are filled in before
 * deferring to the base class.
 */
using System;
using AppKit;
using Foundation;
using Client;

using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Properties;
using Client.Controls;
using Client.Scaffolds;

namespace Daldevel.RemoteDesktopManager
{
    [Foundation.Register("EditOtherValueViewController")]
	public class EditOtherValueViewController : BaseViewController
    {
		#region Constructors
        
		// Called when created from unmanaged code
		public EditOtherValueViewController(IntPtr handle) : base(handle)
		{
		}
        
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public EditOtherValueViewController(NSCoder coder) : base(coder)
		{
		}

        // Call to load from the XIB/NIB file
        public EditOtherValueViewController(DataEntryOtherValueModel otherValueModel, bool isNew, bool isEditable) : base("EditOtherValueViewController", NSBundle.MainBundle)
        {
            OtherValueModel = otherValueModel;
            IsNew = isNew;
            IsEditable = isEditable;
        }

        #endregion

        #region IBOutlets

        [Outlet]
        RDMPasswordView pvValue { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (pvValue != null)
            {
                pvValue.Dispose();
                pvValue = null;
            }
        }

        #endregion

        /// <summary>
        /// Defaults to true, so a controller made by the handle or coder constructors counts as
        /// editable.
        /// </summary>
        private bool _isEditable = true;

        [Export("otherValueModel")]
        public DataEntryOtherValueModel OtherValueModel { get; private set; }

        public new EditOtherValueView View => 
            (EditOtherValueView)base.View;

        /// <summary>
        /// WillChangeValue and DidChangeValue send key-value notifications, so the Enabled binding
        /// made in AwakeFromNib follows later changes to this flag.
        /// </summary>
        [Export("isEditable")]
        private bool IsEditable
        {
            get => _isEditable;
            set
            {
                WillChangeValue("isEditable");
                _isEditable = value;
                DidChangeValue("isEditable");
            }
        }

        private bool IsNew { get; set; }

        public override void AwakeFromNib()
        {
            pvValue.ShowOptionButton = false;
            // The reveal toggle appears only in read-only mode for a protected value: IsEditable
            // false with IsProtected true gives true, and every editable case gives false.
            pvValue.ShowToggleButton = !IsEditable && OtherValueModel.IsProtected;

            // In editable mode, bindings decide whether the text can be changed; otherwise the
            // text is hidden outright for protected values.
            if (IsEditable)
            {
                // The options update continuously and negate the bound boolean, so the field is
                // editable exactly when IsProtected is false.
                var dictionary = new NSMutableDictionary();
                dictionary.Add(AppkitConstants.NSContinuouslyUpdatesValueBindingOption, NSNumber.FromInt32(1));
                dictionary.Add(AppkitConstants.NSValueTransformerNameBindingOption, AppkitConstants.NSNegateBooleanTransformerName);

                pvValue.TextField.Bind("Editable", OtherValueModel, "IsProtected", dictionary);
                pvValue.TextField.Bind("Enabled", this, "isEditable", ObjectHelper.NSDictionaryEmpty);
            }
            else
                pvValue.TextField.ShowsText = !OtherValueModel.IsProtected;

            // Value is bound in both modes with continuous updates, so typed text goes straight
            // into OtherValueModel.Value, which OnBeforeOKClick then checks.
            pvValue.TextField.Bind("Value", OtherValueModel, "Value", NSDictionaryBindings.ContinuouslyUpdatesValueBindingOption());

            base.AwakeFromNib();
        }

        public override void LoadView()
        {
            // A new entry gets Create and a visible Cancel; an existing one gets only Close. Both
            // are set before base.LoadView runs.
            DialogHost.OKButton.Title = IsNew ?
                UIResources.butCreate : UIResources.butClose;

            DialogHost.CancelButton.Hidden = !IsNew;

            base.LoadView();
        }

        public override bool OnBeforeOKClick()
        {
            // A null or empty name or value shows a validation message and returns false without
            // reaching the base check.
            if (string.IsNullOrEmpty(OtherValueModel.Name) || string.IsNullOrEmpty(OtherValueModel.Value))
            {
                Kernel.UIService.ShowValidationMessage(MsgResources.PleaseEnterTheNameAndValue);
                return false;
            }

            return base.OnBeforeOKClick();
        }
    }
}
