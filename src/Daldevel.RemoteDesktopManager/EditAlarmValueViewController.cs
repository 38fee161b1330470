/*
 * Edits one alarm value model in a dialog, with its alarm code entered in a password view. The
 * constructor stores the model and the new and editable flags. LoadView reads the new flag to set
 * the dialog buttons, and AwakeFromNib uses the editable flag while binding the code field to the
 * model by key path. OK passes only when the model holds both an employee and a code. Dispose
 * removes the Value and Editable bindings.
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
	[Foundation.Register("EditAlarmValueViewController")]
	public class EditAlarmValueViewController : BaseViewController
    {
		#region Constructors
        
		// Called when created from unmanaged code
		public EditAlarmValueViewController(IntPtr handle) : base(handle)
		{
		}
        
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public EditAlarmValueViewController(NSCoder coder) : base(coder)
		{
		}

        // Call to load from the XIB/NIB file
        public EditAlarmValueViewController(DataEntryAlarmValueModel alarmValue, bool isNew, bool isEditable) : base("EditAlarmValueViewController", NSBundle.MainBundle)
        {
            AlarmValueModel = alarmValue;
            IsNew = isNew;
            IsEditable = isEditable;
        }

        #endregion

        #region IBOutlets

        [Outlet]
        RDMPasswordView pvAlarmCode { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (pvAlarmCode != null)
            {
                pvAlarmCode.Dispose();
                pvAlarmCode = null;
            }
        }

        #endregion

        /// <summary>
        /// Exported so the binding key path "alarmValueModel.AlarmCode" can reach the model through
        /// Objective-C key-value coding.
        /// </summary>
        [Export("alarmValueModel")]
        public DataEntryAlarmValueModel AlarmValueModel { get; private set; }

        public new EditAlarmValueView View => (EditAlarmValueView)base.View;

        /// <summary>
        /// Exported under the key that the Editable and Enabled bindings observe, so the field's
        /// editability follows this flag.
        /// </summary>
        [Export("isEditable")]
        private bool IsEditable { get; set; }

        private bool IsNew { get; set; }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            pvAlarmCode.ShowOptionButton = false;

            // The reveal toggle shows only when the field is read-only and the model is protected;
            // editable fields never get one.
            pvAlarmCode.ShowToggleButton = IsEditable ? false : AlarmValueModel.IsProtected;

            // Continuous updates write each keystroke into AlarmCode, not just the value at the
            // end of editing, so the OK check sees the current text.
            pvAlarmCode.TextField.Bind("Value", this, "alarmValueModel.AlarmCode", NSDictionaryBindings.ContinuouslyUpdatesValueBindingOption());
            pvAlarmCode.TextField.Bind("Editable", this, "isEditable", ObjectHelper.NSDictionaryEmpty);
            pvAlarmCode.TextField.Bind("Enabled", this, "isEditable", ObjectHelper.NSDictionaryEmpty);
        }

        public override void LoadView()
        {
            // New entries get Create plus Cancel, and existing ones get Close with Cancel hidden.
            // DialogHost is used here before base.LoadView runs.
            DialogHost.OKButton.Title = IsNew ? UIResources.butCreate : UIResources.butClose;

            DialogHost.CancelButton.Hidden = !IsNew;


            base.LoadView();
        }

        public override bool OnBeforeOKClick()
        {
            // A null or empty value in either field shows the message and returns false without
            // calling the base check.
            if (string.IsNullOrEmpty(AlarmValueModel.Employee) || string.IsNullOrEmpty(AlarmValueModel.AlarmCode))
            {
                Kernel.UIService.ShowValidationMessage(MsgResources.PleaseEnterTheNameAndValue);
                return false;
            }

            return base.OnBeforeOKClick();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            pvAlarmCode.TextField.Unbind("Value");
            pvAlarmCode.TextField.Unbind("Editable");
        }
    }
}
