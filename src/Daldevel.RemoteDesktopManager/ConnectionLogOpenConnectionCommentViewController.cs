/*
 * A macOS view controller that asks for a comment when a connection is opened, with a view class
 * for its nib and a matching close-connection view. The exported properties raise Cocoa key-value
 * change notifications so that nib bindings follow them. Each change to Message re-runs
 * ConfigureDialog, which sets whether OK is enabled and whether the last-comment button is
 * offered. On OK, a non-blank comment is pushed onto the option extension's open-prompt MRU list
 * and saved, and the last-comment button reads the first entry of that list.
 */
using System;
using AppKit;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ConnectionLogOpenConnectionCommentView")]
    public class ConnectionLogOpenConnectionCommentView : BaseView
    {
        public ConnectionLogOpenConnectionCommentView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public ConnectionLogOpenConnectionCommentView(NSCoder coder) : base(coder) { }

        private void DisposeMac()
        {

        }
    }

    [Register("ConnectionLogOpenConnectionCommentViewController")]
    public class ConnectionLogOpenConnectionCommentViewController : BaseViewController
    {
        private bool enableLastComment;

        private bool isReadOnly;

        private string lastCommentToolTip;

        private string message;

        private string title;
        private string connectionName;

        public ConnectionLogOpenConnectionCommentViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public ConnectionLogOpenConnectionCommentViewController(NSCoder coder) : base(coder) { }

        public ConnectionLogOpenConnectionCommentViewController() : base("ConnectionLogOpenConnectionCommentView", NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// Copies the most recent MRU comment into Message; going through the setter also re-runs
        /// ConfigureDialog so the OK state follows.
        /// </summary>
        [Action("butLastComment_Click:")]
        void butLastComment_Click(NSObject sender)
        {
            this.Message = OptionManager.OptionExtension.LastOpenPromptMru.First;
        }

        private void DisposeMac()
        {
            
        }

        [Export("connectionName")]
        public string ConnectionName
        {
            get { return this.connectionName; }
            set
            {
                // The WillChangeValue/DidChangeValue pair around the assignment lets bindings on
                // "connectionName" see the update; the other exported properties use the same
                // pattern.
                this.WillChangeValue("connectionName");
                this.connectionName = value;
                this.DidChangeValue("connectionName");
            }
        }

        [Export("enableLastComment")]
        public bool EnableLastComment
        {
            get { return this.enableLastComment; }
            set
            {
                this.WillChangeValue("enableLastComment");
                this.enableLastComment = value;
                this.DidChangeValue("enableLastComment");
            }
        }

        [Export("isReadOnly")]
        public bool IsReadOnly
        {
            get { return this.isReadOnly; }
            set
            {
                this.WillChangeValue("isReadOnly");
                this.isReadOnly = value;
                this.DidChangeValue("isReadOnly");
            }
        }

        /// <summary>
        /// Not exported and raises no notification; it is only read in ConfigureDialog, so changing
        /// it alone does not refresh the OK button.
        /// </summary>
        public bool IsRequired { get; set; }

        [Export("lastCommentToolTip")]
        public string LastCommentToolTip
        {
            get { return this.lastCommentToolTip; }
            set
            {
                this.WillChangeValue("lastCommentToolTip");
                this.lastCommentToolTip = value;
                this.DidChangeValue("lastCommentToolTip");
            }
        }

        [Export("message")]
        public string Message
        {
            get { return this.message; }
            set
            {
                this.WillChangeValue("message");
                this.message = value;
                this.DidChangeValue("message");

                this.ConfigureDialog();
            }
        }

        [Export("title")]
        public string Title
        {
            get { return this.title; }
            set
            {
                this.WillChangeValue("title");
                this.title = value;
                this.DidChangeValue("title");
            }
        }

        public new ConnectionLogOpenConnectionCommentView View
        {
            get { return (ConnectionLogOpenConnectionCommentView)base.View; }
        }


        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Runs before the EnableLastComment check because ConfigureDialog is what sets
            // EnableLastComment from the MRU list.
            this.ConfigureDialog();

            if (this.EnableLastComment)
                LastCommentToolTip = OptionManager.OptionExtension.LastOpenPromptMru.First;

            this.Title = UIResources.FrmConnectionLogOpenConnectionComment_WizardTitle;
        }

        public override bool OnBeforeOKClick()
        {
            // Only a non-blank comment in editable mode is recorded; blank input or read-only mode
            // leaves the MRU list and saved options unchanged.
            if (!ConnectionLogOpenConnectionCommentViewController.OnPreValidateMessage(this.Message) && !this.IsReadOnly)
            {
                OptionManager.OptionExtension.LastOpenPromptMru.Add(this.Message);
                OptionManager.SaveOptionExtension();
            }

            return base.OnBeforeOKClick();
        }

        public void ReadOnly()
        {
            this.IsReadOnly = true;
            // Writes the backing field rather than the Title setter, so observers of "title" get
            // no change notification here.
            this.title = UIResources.lblViewEntryComment;
        }

        /// <summary>
        /// Returns true when the message is blank: null, empty, or only carriage returns and
        /// whitespace. For example, "\r\n " becomes "\n " after the Replace, then "" after Trim,
        /// giving true.
        /// </summary>
        private static bool OnPreValidateMessage(string message)
        {
            if (message == null)
                return true;
            return string.IsNullOrEmpty(message.Replace("\r", string.Empty).Trim());
        }


        private void ConfigureDialog()
        {

            // Without a dialog host there is no OK button to set, so it returns early and
            // EnableLastComment is left as it was.
            if (this.DialogHost == null)
                return;

            // OK is enabled when the comment has text or a comment is not required. For example,
            // with IsRequired true and Message "  ", the check gives true, so !true || !true is
            // false and OK is disabled.
            this.DialogHost.OKButton.Enabled = !OnPreValidateMessage(this.Message) || !this.IsRequired;
            this.EnableLastComment = !string.IsNullOrEmpty(OptionManager.OptionExtension.LastOpenPromptMru.First);

        }
    }

    /// <summary>
    /// The close-connection counterpart view, which has only the native-handle and coder
    /// constructors.
    /// </summary>
    [Register("ConnectionLogCloseConnectionCommentView")]
    public class ConnectionLogCloseConnectionCommentView : BaseView
    {
        public ConnectionLogCloseConnectionCommentView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public ConnectionLogCloseConnectionCommentView(NSCoder coder) : base(coder) { }
    }
}
