/*
 * Displays a one-time password for a Connection and refreshes it every second. ViewDidLoad creates
 * a one-second timer, and ViewDidAppear and ViewDidDisappear start and stop it, so ViewDidLoad
 * must run first. Each tick is moved to the main thread and calls Settimer. Settimer builds a code
 * from the connection's OTP credentials and stores it, with the seconds left, in two key-value
 * observed properties that the nib's bindings can show. The copy button copies the code last
 * stored.
 */
using System;

using AppKit;
using Client;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System.Timers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Foundation.Register("ViewOTPViewController")]
    public class ViewOTPViewController : BaseViewController
    {
        #region Variables

        private string codeValue;
        /// <summary>
        /// Read on every refresh for the OTP key, time step, hash algorithm and code size.
        /// </summary>
        private readonly Connection connection;
        private string remainingSeconds;

        /// <summary>
        /// Exists only after ViewDidLoad, so it ticks only while the view is on screen.
        /// </summary>
        private System.Timers.Timer timer;
        #endregion

        #region Constructor

        public ViewOTPViewController(IntPtr handle) : base(handle)
        {
               
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public ViewOTPViewController(NSCoder coder) : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public ViewOTPViewController(Connection connection)
            : base(Strings.ViewOTPViewercontroller, NSBundle.MainBundle)
        {
            this.connection = connection;
        }
        #endregion

        #region NSObject
        #endregion

        #region Events

        [Action("butCopyToClipboardClick:")]
        private void ButCopyToClipboardClick(NSObject sender)
        {

            // Copies the value last stored by Settimer; no new code is generated here.
            ClipboardManager.Copy(codeValue, false); 

        }

        #endregion

        #region Methods

        private void ReleaseDesignerOutlets()
        {
        }
        #endregion

        #region Properties

        
        [Export("code")]
        public string Code
        {
            get { return codeValue; }
            set
            {
                // The Will/DidChange pair sends key-value observing notices for "code", which lets
                // bindings update the displayed value.
                WillChangeValue("code");
                codeValue = value;
                DidChangeValue("code");
            }
        }

        [Export("remainingSeconds")]
        public string RemainingSeconds
        {
            get { return remainingSeconds; }
            set
            {
                // Same notice pattern as Code, for the "remainingSeconds" key.
                WillChangeValue("remainingSeconds");
                remainingSeconds = value;
                DidChangeValue("remainingSeconds");
            }
        }

        new public ViewOTPView View
        {
            get { return (ViewOTPView)base.View; }
        }

        #endregion

        #region bindings
        #endregion

        #region Methods overrides

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            timer.Start();
        }

        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
            timer.Stop();
        }
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            timer = new System.Timers.Timer();
            // The interval is in milliseconds, so the code and countdown update once per second.
            timer.Interval = 1000;

            // Elapsed fires on a thread-pool thread, and bound UI properties must change on the
            // main thread, so the handler is marshalled there.
            timer.Elapsed += (sender, e) => NSApplication.SharedApplication.InvokeOnMainThread(() => Settimer());

            if (IsDialog)
            {
                this.DialogHost.CancelButton.Hidden = true;
            }

            // The first call fills in the code at once instead of waiting one second for the first
            // tick.
            Settimer();
        }

        private void Settimer()
        {

            var otpResult = OtpHelper.Generate(connection.Credentials.OTPKey, connection.Credentials.OTPTimeStep, connection.Credentials.OTPHashAlgorithm, connection.Credentials.OTPCodeSize);

            if (otpResult == null)
            {
                // When the result is null, the previous Code and RemainingSeconds stay on screen.
                return;
            }

            Code = otpResult.Code;
            // The number is converted to text because the exported property is a string.
            RemainingSeconds = otpResult.RemainingSeconds.ToString();

        }
        #endregion
    }
}
