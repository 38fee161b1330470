/*
 * Shows a dialog about a connection that is already open, exposing comment, machine name,
 * opened-since and user name as key-value observable properties for the nib's bindings. ShowLogs
 * reflects whether the current user may view global logs. When the nib wakes inside a dialog host,
 * the OK button is retitled to the continue text. If a Connection has also been assigned by then,
 * a ConnectionLogListViewController for it is loaded and its view is embedded in the logListView
 * placeholder.
 */
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("AlreadyOpenedConfirmationViewController")]
    public class AlreadyOpenedConfirmationViewController : BaseViewController
	{
        /// <summary>
        /// Created only in AwakeFromNib when both a dialog host and a Connection exist; it stays
        /// null otherwise.
        /// </summary>
        ConnectionLogListViewController _connectionLogListViewController;
        string _comment;
        string _machineName;
        string _openedSince;
        string _userName;

        public AlreadyOpenedConfirmationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export ("initWithCoder:")]
        public AlreadyOpenedConfirmationViewController(NSCoder coder) : base(coder)
		{
		}

        /// <summary>
        /// Loads the AlreadyOpenedConfirmationView nib from the main bundle.
        /// </summary>
        public AlreadyOpenedConfirmationViewController() : base("AlreadyOpenedConfirmationView", NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// Disposes the logListView outlet and nulls it, so later null checks treat it as released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (logListView != null)
            {
                logListView.Dispose();
                logListView = null;
            }
        }

        public new AlreadyOpenedConfirmationView View
        {
            get { return (AlreadyOpenedConfirmationView)base.View; }
        }



        [Export("comment")]
        public string Comment
        {
            get { return _comment; }
            set
            {
                // The Will/Did pair around the write notifies bindings; the key string has to
                // match the Export name or observers never see the change.
                WillChangeValue("comment");
                _comment = value;
                DidChangeValue("comment");
            }
        }

        public Connection Connection { get; set; }

        [Export("machineName")]
        public string MachineName
        {
            get { return _machineName; }
            set
            {
                WillChangeValue("machineName");
                _machineName = value;
                DidChangeValue("machineName");
            }
        }

        [Export("openedSince")]
        public string OpenedSince
        {
            get { return _openedSince; }
            set
            {
                WillChangeValue("openedSince");
                _openedSince = value;
                DidChangeValue("openedSince");
            }
        }

        /// <summary>
        /// Read-only and never change-notified: every read of the getter asks the security service
        /// again.
        /// </summary>
        [Export("showLogs")]
        public bool ShowLogs
        {
            get { return Kernel.SecurityService.CustomSecurity.CanViewGlobalLogs; }
        }

        [Export("userName")]
        public string UserName
        {
            get { return _userName; }
            set
            {
                WillChangeValue("userName");
                _userName = value;
                DidChangeValue("userName");
            }
        }

        [Outlet]
        NSView logListView { get; set; }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Without a host there is no OK button to retitle, and the log list is skipped as
            // well.
            if (DialogHost == null)
                return;

            DialogHost.OKButton.Title = UIResources.butContinue;

            // Connection has to be assigned before the nib awakes; setting it later never builds
            // the log list.
            if (Connection == null)
                return;

            _connectionLogListViewController = new ConnectionLogListViewController(Connection);
            // Data is loaded before the view is attached, so the list is populated when it first
            // appears.
            _connectionLogListViewController.LoadData();

            // Sizing to the placeholder's bounds rather than its frame places the child at the
            // placeholder's own origin.
            _connectionLogListViewController.View.Frame = logListView.Bounds;
            logListView.AddSubview(_connectionLogListViewController.View);
           
        }
    }
}
