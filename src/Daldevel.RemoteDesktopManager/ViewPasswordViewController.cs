/*
 * Shows a connection's username, domain and password for viewing and copying. The values are fixed
 * in the constructor and exposed through exported key-value properties, which the nib binds to.
 * Each copy action puts one value on the clipboard through ClipboardManager.CopySecure. Only if
 * that copy succeeds does it show a tooltip and report the copy to DataEntryConnectionTypeService
 * along with the prompt comment. A checkbox added to the dialog is bound to maskPassword, which
 * reads and stores a persisted option.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Graphics;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;
using AVFoundation;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Client.Scaffolds;
using UI = Daldevel.RemoteDesktopManager.Managers.ImageResources;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ViewPasswordViewController")]
    public class ViewPasswordViewController : BaseViewController
    {
        HeaderView _hvHeaderView;
        ConnectionModel _connection;
        readonly string _domain;
        readonly string _password;
        readonly OpenSessionComment _prompt;
        readonly string _username;
        /// <summary>
        /// Created along with the controller but only given its type, title and binding in
        /// AwakeFromNib.
        /// </summary>
        readonly NSButton _maskButton = new NSButton();

        public ViewPasswordViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public ViewPasswordViewController(NSCoder coder) : base(coder) { }

        //Created at runtime
        public ViewPasswordViewController(Connection connection, string userName, string domain, string password, OpenSessionComment prompt) : base("ViewPasswordViewController", NSBundle.MainBundle)
        {
            _connection = new ConnectionModel(connection);

            // A null prompt is replaced with an empty OpenSessionComment, so the copy actions
            // always pass a prompt object on.
            if (prompt == null)
            {
                prompt = new OpenSessionComment();
            }

            _prompt = prompt;
            _username = userName;
            _domain = domain;
            _password = password;
        }

        [Outlet]
        HeaderView hvHeaderView
        {
            get { return _hvHeaderView; }
            set { _hvHeaderView = value; }
        }

        #region Nib Actions

        [Action("copyDomain:")]
        void CopyDomain(NSObject sender)
        {
            // The tooltip and the recorded copy only happen when the clipboard copy returns true.
            if (ClipboardManager.CopySecure(Domain, false))
            {
                Kernel.UserNotificationService.ShowStatusToolTip(MsgResources.ClipboardNotification, MsgResources.DomainWasCopiedInTheClipboard, UI.RibbonCopyDomainLarge);
                Kernel.DataEntryConnectionTypeService.TouchCopyDomain(_Connection.Connection, _prompt, string.Empty);
            }
        }

        [Action("copyPassword:")]
        void CopyPassword(NSObject sender)
        {
            if (ClipboardManager.CopySecure(Password, false))
            {
                Kernel.UserNotificationService.ShowStatusToolTip(MsgResources.ClipboardNotification, MsgResources.PasswordWasCopiedInTheClipboard, UI.RibbonCopyPasswordLarge);
                Kernel.DataEntryConnectionTypeService.TouchCopyPassword(_Connection.Connection, _prompt, string.Empty);
            }
        }

        [Action("copyUsername:")]
        void CopyUsername(NSObject sender)
        {
            if (ClipboardManager.CopySecure(Username, false))
            {
                Kernel.UserNotificationService.ShowStatusToolTip(MsgResources.ClipboardNotification, MsgResources.UserNameWasCopiedInTheClipboard, UI.RibbonCopyUserNameLarge);
                Kernel.DataEntryConnectionTypeService.TouchCopyUserName(_Connection.Connection, _prompt, string.Empty);
            }
        }

        #endregion

        void ReleaseDesignerOutlets()
        {
            if (hvHeaderView != null)
            {
                hvHeaderView.Dispose();
                hvHeaderView = null;
            }
        }

        #region Override method

		public override IEnumerable <NSControl> AdditionalDialogControls => new NSControl[]{ _maskButton };

        public new ViewPasswordView View => (ViewPasswordView)base.View;

        #endregion

        #region AutoBindings

        /// <summary>
        /// Exported under the key "connection" so the nib can bind to the wrapped model.
        /// </summary>
        [Export("connection")]
        ConnectionModel _Connection { get { return _connection; } }

        [Export("domain")]
        string Domain { get { return _domain; } }

		/// <summary>
		/// The value lives in OptionManager.OptionExtension, not on the controller, so the mask
		/// choice carries over to later dialogs.
		/// </summary>
		[Export ("maskPassword")]
		bool AutoMask
		{
			get
			{
				return OptionManager.OptionExtension.FrmViewPasswordMaskPassword;
			}

			set
			{
				// The change notifications wrap the assignment so that bound controls are told
				// about the new value; the options are then saved on every change.
				WillChangeValue ("maskPassword");
				OptionManager.OptionExtension.FrmViewPasswordMaskPassword = value;
				DidChangeValue ("maskPassword");
                OptionManager.SaveOptionExtension();
			}
		}

        [Export("password")]
        string Password{get{ return _password; }}

        [Export("username")]
        string Username{get{ return _username; }}

        #endregion

        public override void AwakeFromNib()
        {
            hvHeaderView.Image = UI.RibbonViewPasswordLarge;
            hvHeaderView.Title = UIResources.FrmViewPassword_WizardTitle;

            _maskButton.SetButtonType(NSButtonType.Switch);
            _maskButton.Title = UIResources.lblMaskThePassword;

			// The checkbox's value is bound to maskPassword, so clicking it goes through the
			// AutoMask setter and saves the option.
			_maskButton.Bind(new NSString ("value"), this, "maskPassword", ObjectHelper.NSDictionaryEmpty);
      
            // With Cancel hidden, the dialog closes only through OK.
            if (IsDialog)
            {
                DialogHost.CancelButton.Hidden = true;
            }

            // The header and the mask checkbox are set up before the base class's AwakeFromNib
            // runs.
            base.AwakeFromNib();
        }
    }
}
