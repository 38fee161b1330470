/*
 * Drives a dialog for entering or viewing a note message, exposing Message, Title and
 * EnableMessage as observable properties for the nib's bindings. The host's OK button is enabled
 * only while Message is non-empty, and it is rechecked on every Message write and on wake.
 * AwakeFromNib sets the wizard title. ReadOnly disables editing and switches to the view-comment
 * title, so it must run after AwakeFromNib or its title is overwritten.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("ConnectionLogNoteViewController")]
    public class ConnectionLogNoteViewController : BaseViewController
	{
        string _message;
        string _title;
        /// <summary>
        /// Starts true, so the message stays editable unless ReadOnly is called.
        /// </summary>
        bool _enableMessage = true;

        public ConnectionLogNoteViewController(IntPtr handle) : base(handle)
		{
		}

		[Export ("initWithCoder:")]
        public ConnectionLogNoteViewController(NSCoder coder) : base(coder)
		{
		}

        public ConnectionLogNoteViewController() : base("ConnectionLogNoteView", NSBundle.MainBundle)
        {
        }

        [Export("enableMessage")]
        public bool EnableMessage
        {
            get { return _enableMessage; }
            set
            {
                WillChangeValue("enableMessage");
                _enableMessage = value;
                DidChangeValue("enableMessage");
            }
        }

        [Export("message")]
        public string Message
        {
            get { return _message; }
            set
            {
                WillChangeValue("message");
                _message = value;
                DidChangeValue("message");

                // Rechecked on every write, so the OK button follows the current text.
                ValidateOKButton();
            }
        }



        [Export("title")]
        public string Title
        {
            get { return _title; }
            set
            {
                WillChangeValue("title");
                _title = value;
                DidChangeValue("title");
            }
        }

        public new ConnectionLogNoteView View
        {
            get { return (ConnectionLogNoteView)base.View; }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Covers the initial state, before any Message has been set.
            ValidateOKButton();

            Title = UIResources.FrmConnectionLogNote_WizardTitle;
        }

        public void ReadOnly()
        {
            EnableMessage = false;
            Title = UIResources.lblViewEntryComment;
        }

        void ValidateOKButton()
        {
            // Returns quietly when the controller has no dialog host.
            if (DialogHost == null)
                return;

            // Null or "" disables the button; a single space counts as content and enables it.
            DialogHost.OKButton.Enabled = string.IsNullOrEmpty(Message) == false;
        }
        
    }
}
