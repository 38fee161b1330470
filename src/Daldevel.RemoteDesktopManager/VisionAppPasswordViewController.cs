/*
 * Shows a password prompt in a dialog and exposes the typed text through Password. Password reads
 * the outlet's StringValue directly, with no backing field or change notifications, so it works
 * only after the nib has connected txtPassword.
 */
using System;

using Foundation;
using AppKit;

using Client;

using Client.Controls;

using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("VisionAppPasswordViewController")]
    public class VisionAppPasswordViewController : BaseViewController
    {
        #region Properties

        public string Password => txtPassword.StringValue;

        public new VisionAppPasswordView View
            => (VisionAppPasswordView)base.View;

        #endregion

        #region NSViewController

        [Outlet]
        private NSTextField txtPassword { get; set; }

		#region Constructors

		public VisionAppPasswordViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public VisionAppPasswordViewController (NSCoder coder) : base(coder) { }

		/// <summary>
		/// The nib is loaded by name from the main bundle.
		/// </summary>
		public VisionAppPasswordViewController() : base ("VisionAppPasswordView", NSBundle.MainBundle)
		{}

		#endregion

        #endregion
    }
}
