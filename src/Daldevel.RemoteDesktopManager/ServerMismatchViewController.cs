/*
 * Supplies the content of a dialog that asks whether to continue connecting to a host whose
 * authenticity cannot be established. It exposes the message and fingerprint to the nib through
 * exported properties. It renames the dialog's OK and Cancel buttons to resume and disconnect, and
 * adds a third button. That button sets RememberServer and closes the dialog with OK, so a caller
 * tells plain resume from resume-and-remember by reading RememberServer after OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register(nameof(ServerMismatchViewController))]
    public partial class ServerMismatchViewController : BaseViewController
    {
        readonly string _host;
        readonly int _port;

        bool _rememberServer;
        readonly NSButton _rememberButton = new NSButton();

        readonly string _fingerPrint = string.Empty;

        public ServerMismatchViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ServerMismatchViewController(NSCoder coder) : base(coder)
        {
        }

        public ServerMismatchViewController(string host, int port, string fingerPrint)
            : base(nameof(ServerMismatchViewController), NSBundle.MainBundle)
        {
            _fingerPrint = fingerPrint;
            _host = host;
            _port = port;
        }

        /// <summary>
        /// Handed to the dialog host, which places it alongside its OK and Cancel buttons.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls => new[] { _rememberButton };

        [Export("message")]
        public string Message => String.Format(UIResources.lblTheAuthenticityOfHostXCantBeEstablished, $"{_host}{(_port > 0 ? $":{_port}" : string.Empty)}");

        public bool RememberServer
        {
            get => _rememberServer;
            private set => _rememberServer = value;
        }

        [Export("fingerPrint")]
        string FingerPrint => _fingerPrint;

        public ServerMismatchView View => (ServerMismatchView)base.View;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            DialogHost.OKButton.Title = UIResources.butResume;
            DialogHost.CancelButton.Title = UIResources.butDisconnect;

            _rememberButton.Title = UIResources.butResumeAndRememberServer;
            _rememberButton.BezelStyle = NSBezelStyle.Rounded;
            _rememberButton.SetButtonType(NSButtonType.MomentaryPushIn);
            _rememberButton.Activated += (o, args) =>
            {
                // Set before closing so the caller sees true once the dialog returns OK.
                RememberServer = true;
                DialogHost.Close(DialogResult.OK);
            };
        }
    }
}
