/*
 * Shows a system message in a dialog with a "don't show again" checkbox and no cancel button. The
 * message text, the checkbox state and an editability flag are exported for key-value observing.
 * The checkbox built in the constructor is bound in AwakeFromNib to dontShowMessageAgain, so the
 * user's choice lands in DontShowMessageAgain. Setting Message raises canEditMessage to true
 * around its own change notifications and drops it back to false.
 */
#region

using System;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using System.Collections.Generic;

#endregion

namespace Daldevel.RemoteDesktopManager
{
    [Register("SystemMessageViewController")]
    public class SystemMessageViewController : BaseViewController
    {
        private HeaderView _headerView;
        private readonly NSButton cbOptions = new NSButton();

        public SystemMessageViewController(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SystemMessageViewController(NSCoder coder) : base(coder)
        {
        }

        public SystemMessageViewController() : base("SystemMessageViewController", NSBundle.MainBundle)
        {
            cbOptions.BezelStyle = NSBezelStyle.HelpButton;
            cbOptions.SetButtonType(NSButtonType.Switch);
            // The checkbox is configured here but bound only in AwakeFromNib.
            cbOptions.Title = UIResources.lblDontShowAgain;
        }

        [Outlet]
        private HeaderView headerView
        {
            get { return _headerView; }
            set { _headerView = value; }
        }

        private void ReleaseDesignerOutlets()
        {
            if (headerView != null)
            {
                headerView.Dispose();
                headerView = null;
            }
        }

        public override IEnumerable<NSControl> AdditionalDialogControls => new NSControl[]
        {
            cbOptions
        };

        private bool _canEditMessage;

        /// <summary>
        /// This flag is true only while the Message setter is running and false at every other
        /// time.
        /// </summary>
        [Export("canEditMessage")]
        private bool _CanEditMessage
        {
            get { return _canEditMessage;} 
            set
            {
                WillChangeValue("canEditMessage");
                _canEditMessage = value;
                DidChangeValue("canEditMessage");
            }
        }

        
        private bool _dontShowMessageAgain;

        [Export("dontShowMessageAgain")]
        public bool DontShowMessageAgain
        {
            get { return _dontShowMessageAgain;} 
            set
            {
                WillChangeValue("dontShowMessageAgain");
                _dontShowMessageAgain = value;
                DidChangeValue("dontShowMessageAgain");
            }
        }
        
        private string _message;

        [Export("message")]
        public string Message
        {
            get { return _message;} 
            set
            {
                // Observers of canEditMessage see it go true before the message change is
                // announced and false right after. A message set therefore appears with editing
                // enabled only for the duration of the update.
                _CanEditMessage = true;
                WillChangeValue("message");
                _message = value;
                DidChangeValue("message");
                _CanEditMessage = false;
            }
        }

        public new SystemMessageView View => (SystemMessageView) base.View;

        /// <summary>
        /// The header title is set here because the headerView outlet is connected only once the
        /// nib has loaded.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            if (DialogHost != null)
                DialogHost.CancelButton.Hidden = true;
            
            headerView.Title = UIResources.FrmSystemMessage_WizardTitle;
            cbOptions.Bind("value", this, "dontShowMessageAgain", null);
        }
    }
}
