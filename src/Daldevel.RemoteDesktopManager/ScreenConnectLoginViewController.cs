/*
 * Runs the login dialog for a remote session, with login name, password and one-time password as
 * exported, key-value observable properties that the view binds to. Password and one-time password
 * have private setters, so other C# code can only read them. The constructor flag for a
 * one-time-password-only login is fixed at construction and exposed to bindings. AwakeFromNib sets
 * the header and, when a dialog host exists, renames its OK button to Connect.
 */
using System;

using Foundation;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using AppKit;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ScreenConnectLoginViewController")]
    public partial class ScreenConnectLoginViewController : BasePasswordViewController
    {
		public ScreenConnectLoginViewController(IntPtr handle) : base(handle) { }
        [Export("initWithCoder:")]
        public ScreenConnectLoginViewController(NSCoder coder) : base(coder) { }
		/// <summary>
		/// Defaults to the full login; pass true when only a one-time password is wanted.
		/// </summary>
		public ScreenConnectLoginViewController(bool oneTimePasswordOnly = false)
		: base("ScreenConnectLoginViewController")
		{
			_oneTimePasswordOnly = oneTimePasswordOnly;
		}

		[Outlet] HeaderView hvHeaderView { get; set; }

		/// <summary>
		/// Releases the header outlet and clears the reference so a second call does nothing.
		/// </summary>
		void DisposeControls()
		{
			if (hvHeaderView != null)
			{
				hvHeaderView.Dispose();
				hvHeaderView = null;
			}
		}

        /// <summary>
        /// Readonly and set only by the constructor; the exported getter lets the view's bindings
        /// read it.
        /// </summary>
        private readonly bool _oneTimePasswordOnly;
        [Export("oneTimePasswordOnly")]
        private bool OneTimePasswordOnly => _oneTimePasswordOnly;

        private string _loginName;
        /// <summary>
        /// Gets or sets the login name.
        /// </summary>
        /// <value>The login name.</value>
        [Export("loginName")]
        public string LoginName
        {
            get { return _loginName; }
            set
            {
                // Change notifications around the assignment keep a bound text field in sync with
                // the code.
                WillChangeValue("loginName");
                _loginName = value;
                DidChangeValue("loginName");
            }
        }

        private string _oneTimePassword;
        /// <summary>
        /// Gets the OTP password.
        /// </summary>
        /// <value>The one-time password.</value>
        [Export("oneTimePassword")]
        public string OneTimePassword
        {
            get { return _oneTimePassword; }
            private set
            {
                WillChangeValue("oneTimePassword");
                _oneTimePassword = value;
                DidChangeValue("oneTimePassword");
            }
        }

        private string _password;
        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>The password.</value>
        [Export("password")]
        public string Password
        {
            get { return _password; }
            private set
            {
                WillChangeValue("password");
                _password = value;
                DidChangeValue("password");
            }
        }

		public new ScreenConnectLoginView View => (ScreenConnectLoginView)base.View;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			hvHeaderView.Image = ImageResources.SessionScreenConnectLarge;
			hvHeaderView.Title = UIResources.FrmScreenConnectLogin_WizardTitle;

			// With no dialog host there is no OK button to rename, so the title step is skipped.
			if (DialogHost != null)
			{
				DialogHost.OKButton.Title = UIResources.butConnect;
			}
		}
	}
}
