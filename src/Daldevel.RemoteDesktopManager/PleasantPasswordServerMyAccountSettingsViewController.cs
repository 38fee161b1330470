/*
 * Edits the Pleasant Password Server web URL, port, user name and password held in a
 * CredentialsConnectionModel, prefilling them from user-level settings and writing them back. The
 * constructor wraps the given connection, or a new one that marks the dialog as new, and copies
 * user settings into the model. AwakeFromNib binds the password view to the model, sets up a Clear
 * button offered as an extra dialog control, and observes four model keys. Every observed change
 * reruns SetControlsState to enable or disable the dialog's OK button, and Dispose removes those
 * same observers. OnBeforeOKClick copies the model's values into user settings and saves them.
 */
using System;
using System.Collections.Generic;
using Client;
using Client.Scaffolds;
using Foundation;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PleasantPasswordServerMyAccountSettingsView")]
    public class PleasantPasswordServerMyAccountSettingsView : BaseView
    {
        public PleasantPasswordServerMyAccountSettingsView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PleasantPasswordServerMyAccountSettingsView(NSCoder coder) : base(coder)
        {
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }


    [Register("PleasantPasswordServerMyAccountSettingsViewController")]
	public class PleasantPasswordServerMyAccountSettingsViewController : BasePasswordViewController
	{
		/// <summary>
		/// Every field, binding and observer in this controller reads and writes this one model.
		/// </summary>
		private readonly CredentialsConnectionModel credentialsConnectionModel;
		private readonly bool isNew;
		/// <summary>
		/// Created in code rather than from the nib, and reaches the dialog only through
		/// AdditionalDialogControls.
		/// </summary>
		private readonly NSButton btnClear = new NSButton();

        [Outlet]
        private Client.Controls.RDMPasswordView pvPassword { get; set; }

        public override IEnumerable<NSControl> AdditionalDialogControls
        {
            get { return new NSButton[] { btnClear }; }
        }

        public PleasantPasswordServerMyAccountSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Passing null makes the dialog treat the connection as new.
		/// </summary>
		public PleasantPasswordServerMyAccountSettingsViewController() : this((Business.CredentialsConnection)null)
		{
		}

		public PleasantPasswordServerMyAccountSettingsViewController(Business.CredentialsConnection connection) : base("PleasantPasswordServerMyAccountSettings")
		{
			if (connection == null)
			{
				isNew = true;
				credentialsConnectionModel = new CredentialsConnectionModel(new Business.CredentialsConnection());
			}
			else
			{
				credentialsConnectionModel = new CredentialsConnectionModel(connection);
			}

			// Runs before AwakeFromNib registers any observers, so these prefills do not trigger
			// SetControlsState; AwakeFromNib sets the initial OK state itself.
			SetControlsValue();
		}

        [Export("initWithCoder:")]
        private PleasantPasswordServerMyAccountSettingsViewController(NSCoder coder) : base(coder)
        {
        }

         [Export("credentialsConnectionModel")]
        public CredentialsConnectionModel CredentialsConnectionModel => credentialsConnectionModel;

        [Export("isNew")]
        public bool IsNew => isNew;

        /// <summary>
        /// A new connection always counts as using the account settings, whatever the model's flag
        /// says.
        /// </summary>
        [Export("shouldUseMyAccountSettings")]
        public bool ShouldUseMyAccountSettings => this.IsNew || this.CredentialsConnectionModel.UseMyAccountSettings;

        [Export("shouldUseMyAccountSettingsForHost")]
        public bool ShouldUseMyAccountSettingsForHost => this.IsNew || this.CredentialsConnectionModel.UseMyAccountSettingsForHost;

        public new PleasantPasswordServerMyAccountSettingsView View => (PleasantPasswordServerMyAccountSettingsView)base.View;

        private void ReleaseDesignerOutlets()
        {
            if (pvPassword != null)
            {
                pvPassword.Dispose();
                pvPassword = null;
            }
        }

        [Action("butOpenWebsiteClick:")]
		private void OnOpenWebsite(NSObject sender)
		{
			// Stops with an error when no URL is entered; otherwise the reader built from the
			// connection supplies the address, and a null or empty Uri opens nothing.
			if (string.IsNullOrEmpty(CredentialsConnectionModel.PleasantPasswordServerWebUrl))
			{
				Kernel.UIService.ShowErrorMessage(MsgResources.TheServerUrlIsRequired);
				return;
			}

			using (var reader = new PleasantPasswordServerReader(CredentialsConnectionModel.CredentialsConnection))
			{
				if (reader.Uri == null || string.IsNullOrEmpty(reader.Uri.ToString()))
					return;

				Kernel.WebBrowserService.OpenBrowser(reader.Uri.ToString());
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			pvPassword.ShowToggleButton = true;
			pvPassword.ShowOptionButton = false;

            // The text field pushes edits into the model continuously, so the observer on
            // PleasantPasswordServerPassword fires on each keystroke.
            this.pvPassword.TextField.Bind("value", CredentialsConnectionModel, "PleasantPasswordServerPassword", AppkitConstants.ContinuousValueBinding());
            pvPassword.Bind("secureString", this, "credentialsConnectionModel.EncryptedPleasantPasswordServerPassword", ObjectHelper.NSDictionaryEmpty);

			this.btnClear.Title = UIResources.butClear;
			btnClear.BezelStyle = NSBezelStyle.Rounded;
            // Clear can only be used on a new connection.
            btnClear.Enabled = this.IsNew;
            btnClear.Activated += BtnClear_Activated;

            // These four key paths must match the list checked in ObserveValue and the removals in
            // Dispose; a key added here but not there would either never update the OK button or
            // leave an observer behind.
            this.CredentialsConnectionModel.AddObserver(this, "hasModel", NSKeyValueObservingOptions.New, IntPtr.Zero);
            this.CredentialsConnectionModel.AddObserver(this, "pleasantPasswordServerUserName", NSKeyValueObservingOptions.New, IntPtr.Zero);
            this.CredentialsConnectionModel.AddObserver(this, "pleasantPasswordServerWebUrl", NSKeyValueObservingOptions.New, IntPtr.Zero);
            this.CredentialsConnectionModel.AddObserver(this, "PleasantPasswordServerPassword", NSKeyValueObservingOptions.New, IntPtr.Zero);

            this.SetControlsState();
        }

        protected override void Dispose(bool disposing)
        {
            this.CredentialsConnectionModel.RemoveObserver(this, "hasModel", IntPtr.Zero);
            this.CredentialsConnectionModel.RemoveObserver(this, "pleasantPasswordServerUserName", IntPtr.Zero);
            this.CredentialsConnectionModel.RemoveObserver(this, "pleasantPasswordServerWebUrl", IntPtr.Zero);
            this.CredentialsConnectionModel.RemoveObserver(this, "PleasantPasswordServerPassword", IntPtr.Zero);

            base.Dispose(disposing);
        }

        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            // Only changes to these keys that come from this controller's own model are handled
            // here; anything else goes to the base implementation.
            if (keyPath == "hasModel" || keyPath == "pleasantPasswordServerUserName" || keyPath == "pleasantPasswordServerWebUrl" || keyPath == "PleasantPasswordServerPassword")
            {
                if (ofObject == this.CredentialsConnectionModel)
                {
                    this.SetControlsState();
                    return;
                }
            }

            base.ObserveValue(keyPath, ofObject, change, context);
        }

        private void BtnClear_Activated(object sender, EventArgs e)
        {
            // Empties the text fields but resets the port to 10001. Each assignment is a change to
            // an observed key, so the OK state is recomputed as they run.
            this.CredentialsConnectionModel.PleasantPasswordServerWebUrl = string.Empty;
            this.CredentialsConnectionModel.PleasantPasswordServerPort = 10001;
            this.CredentialsConnectionModel.PleasantPasswordServerUserName = string.Empty;
            this.CredentialsConnectionModel.PleasantPasswordServerPassword = string.Empty;
        }

        /// <summary>
        /// The base check must pass first. URL and port go to user settings when the dialog is new
        /// or host settings are shared, and user name and password go when it is new or account
        /// settings are shared. Settings are saved only if at least one of these copies could have
        /// happened.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;

            if (this.IsNew || this.CredentialsConnectionModel.UseMyAccountSettingsForHost)
            {
                Kernel.DataSourceService.UserSettings.PleasantPasswordServerWebUrl = CredentialsConnectionModel.PleasantPasswordServerWebUrl;
                // The model keeps the port as an int, while user settings store it as a decimal.
                Kernel.DataSourceService.UserSettings.PleasantPasswordServerPort = (decimal)CredentialsConnectionModel.PleasantPasswordServerPort;
            }

            if (this.IsNew || this.CredentialsConnectionModel.UseMyAccountSettings)
            {
                Kernel.DataSourceService.UserSettings.PleasantPasswordServerUserName = CredentialsConnectionModel.PleasantPasswordServerUserName;
                Kernel.DataSourceService.UserSettings.PleasantPasswordServerPassword = CredentialsConnectionModel.PleasantPasswordServerPassword;
            }

            if (this.IsNew || this.CredentialsConnectionModel.UseMyAccountSettings || this.CredentialsConnectionModel.UseMyAccountSettingsForHost)
            {
                Kernel.DataSourceService.SaveUserSettings();
            }

            return true;
        }

        private void SetControlsValue()
        {
            // The same conditions as in OnBeforeOKClick, applied in the opposite direction: user
            // settings are copied into the model.
            if (isNew || this.credentialsConnectionModel.UseMyAccountSettingsForHost)
            {
                CredentialsConnectionModel.PleasantPasswordServerWebUrl = Kernel.DataSourceService.UserSettings.PleasantPasswordServerWebUrl;
                // A decimal-to-int cast truncates any fraction and throws OverflowException if the
                // stored value is outside int range.
                CredentialsConnectionModel.PleasantPasswordServerPort = (int)Kernel.DataSourceService.UserSettings.PleasantPasswordServerPort;
            }

            if (this.isNew || this.credentialsConnectionModel.UseMyAccountSettings)
            {
                CredentialsConnectionModel.PleasantPasswordServerUserName = Kernel.DataSourceService.UserSettings.PleasantPasswordServerUserName;
                CredentialsConnectionModel.PleasantPasswordServerPassword = Kernel.DataSourceService.UserSettings.PleasantPasswordServerPassword;
            }
        }

        /// <summary>
        /// For a new connection, OK is enabled when user name and password are both filled or both
        /// empty, or when a URL is present. For example, with user name "a", no password and no URL
        /// the test is false == true, which is false, and the URL term is also false, so OK stays
        /// disabled. For an existing connection, all three fields must be non-empty.
        /// </summary>
        public void SetControlsState()
        {
            if (isNew)
            {
                this.DialogHost.OKButton.Enabled = string.IsNullOrEmpty(this.CredentialsConnectionModel.PleasantPasswordServerUserName) == string.IsNullOrEmpty(this.CredentialsConnectionModel.PleasantPasswordServerPassword) || !string.IsNullOrEmpty(this.CredentialsConnectionModel.PleasantPasswordServerWebUrl);
            }
            else
            {
                this.DialogHost.OKButton.Enabled = !string.IsNullOrEmpty(this.CredentialsConnectionModel.PleasantPasswordServerUserName) && !string.IsNullOrEmpty(this.CredentialsConnectionModel.PleasantPasswordServerPassword) && !string.IsNullOrEmpty(this.CredentialsConnectionModel.PleasantPasswordServerWebUrl);
            }
        }
    }
}
