/*
 * An AppKit view controller for a sign-in dialog that opens a vault with the email and password
 * held by a credentials connection. The controller shows which verification responses are offered,
 * the devices to choose from and a message text. Its exported properties raise key-value change
 * notices so that controls bound in the nib follow them. Button actions and the OK and Cancel
 * hooks record the user's choice in Answer as a plain string. Show and Close run their dialog work
 * on the main thread.
 */
using System;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using AppKit;
using Daldevel.TrueKeyManagement;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
    [Register("TrueKeyUIViewController")]
    public class TrueKeyUIViewController : BaseViewController
    {
        /// <summary>
        /// Supplies the email and password used by OpenVault. Only the connection constructor
        /// assigns it.
        /// </summary>
        private readonly CredentialsConnection _connection;
        private string[] _devices;
        private bool _enableDeviceCombo;
        private bool _enableEmail;
        private bool _enableOk;
        private bool _enablePushToDevice;
        private bool _enableResend;
        private string _selectedDevice;
        private string _text;
        private Vault _vault;
        private string _answer;

        public TrueKeyUIViewController(IntPtr handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public TrueKeyUIViewController(NSCoder coder) : base(coder)
        {
        }

        public TrueKeyUIViewController(CredentialsConnection connection) : base(Constants.TrueKeyUIViewControllerNibName, NSBundle.MainBundle)
        {
            _connection = connection;
        }

        public new TrueKeyUIView View
        {
            get
            {
                return (TrueKeyUIView)base.View;
            }
        }

        public bool Visible
        {
            get
            {
                bool result = false;
                // InvokeOnMainThread waits for the delegate to finish, so result is already set
                // when the getter returns. The window is read on the main thread even when Visible
                // is called from another thread.
                NSApplication.SharedApplication.InvokeOnMainThread(delegate
                {
                    result = View.Window != null;
                });
                return result;
            }
        }


		[Export("enableOK")]
		public bool EnableOK
		{
			get
			{
				return _enableOk;
			}
			set
			{
				// The Will/DidChangeValue pair around each setter is what lets Cocoa bindings
				// notice the new value. Without it, bound controls keep showing stale state.
				WillChangeValue("enableOK");
				_enableOk = value;
				DidChangeValue("enableOK");
			}
		}

		[Export("enableEmail")]
		public bool EnableEmail
		{
			get
			{
				return _enableEmail;
			}
			set
			{
				WillChangeValue("enableEmail");
				_enableEmail = value;
				DidChangeValue("enableEmail");
			}
		}

		[Export("enableResend")]
		public bool EnableResend
		{
			get
			{
				return _enableResend;
			}
			set
			{
				WillChangeValue("enableResend");
				_enableResend = value;
				DidChangeValue("enableResend");
			}
		}

		[Export("enablePushToDevice")]
		public bool EnabledPushToDevice
		{
			get
			{
				return _enablePushToDevice;
			}
			set
			{
				WillChangeValue("enablePushToDevice");
				_enablePushToDevice = value;
				DidChangeValue("enablePushToDevice");
			}
		}

		[Export("enableDeviceCombo")]
		public bool EnableDeviceCombo
		{
			get
			{
				return _enableDeviceCombo;
			}
			set
			{
				WillChangeValue("enableDeviceCombo");
				_enableDeviceCombo = value;
				DidChangeValue("enableDeviceCombo");
			}
		}

		[Export("selectedDevice")]
		public string SelectedDevice
		{
			get
			{
				return _selectedDevice;
			}
			set
			{
				WillChangeValue("selectedDevice");
				_selectedDevice = value;
				DidChangeValue("selectedDevice");
			}
		}

        public Vault Vault { get { return _vault; } set { _vault = value; } }

		/// <summary>
		/// Gives a 1-based position of the selected device, with 0 for no selection. For example,
		/// with Devices {"A","B"} and "B" selected, IndexOf returns 1, so Device is 2. A selection
		/// not found in Devices gives -1 + 1 = 0.
		/// </summary>
		public int Device { get { return SelectedDevice == null ? 0 : Array.IndexOf(Devices, SelectedDevice) + 1; }}

        [Export("devices")]
        public string[] Devices
        {
            get
            {
                return _devices;
            }
            set
            {
                WillChangeValue("devices");
                _devices = value;
                DidChangeValue("devices");
            }
        }

		[Export("text")]
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				WillChangeValue("text");
				_text = value;
				DidChangeValue("text");
			}
        }

		public string Answer{ get { return _answer; } set { _answer = value; } }
   
        public void Show()
        {
            // Show returns at once. The background task then blocks on the main-thread call that
            // runs the sheet. The sheet's result is discarded.
            var _ = Task.Run(() =>
            {
                NSApplication.SharedApplication.InvokeOnMainThread(() =>
                {
                    var result = DialogHelper.RunSheetForController(this);
                });
            });
        }

		/// <summary>
		/// Every flag is cleared first, so only the answers passed in stay enabled, and an empty
		/// array disables them all. ResendCode drives the Email button and ResendPush drives the
		/// Resend button. PushToDevice also enables the device combo.
		/// </summary>
		public void SetButtonsStates(ITrueKeyUI.Answer[] answers)
		{
			EnableOK = false;
			EnableEmail = false;
			EnableResend = false;
			EnabledPushToDevice = false;
			EnableDeviceCombo = false;

			foreach (var answer in answers)
			{
				switch (answer)
				{
                    case ITrueKeyUI.Answer.OK:
						EnableOK = true;
						break;

                    case ITrueKeyUI.Answer.ResendCode:
						EnableEmail = true;
						break;

                    case ITrueKeyUI.Answer.ResendPush:
						EnableResend = true;
						break;

                    case ITrueKeyUI.Answer.PushToDevice:
						EnabledPushToDevice = true;
						EnableDeviceCombo = true;
						break;
				}
			}
		}

        public override void ViewDidLoad()
        {
            if (DialogHost != null)
            {
                // Ties the OK button's hidden state to this controller's "visible" key.
                DialogHost.OKButton.Bind("hidden".ToNSString(), this, "visible", ObjectHelper.NSDictionaryEmpty);
            }
        }

        public void OpenVault()
        {
            try
            {
                // This controller is passed to TrueKeyUI as its Form.
                Vault = Vault.Open(_connection.TrueKeyEmail, _connection.TrueKeyPassword, new TrueKeyUI() { Form = this }, new TrueKeySecureStorage());
            }
            catch (UserCancelledException)
            {
                // A cancelled sign-in clears Vault. Any other failure is logged and reported to
                // the user, and Vault keeps its previous value.
                Vault = null;
            }
            catch (Exception ex)
            {
                Kernel.LogService.LogSilentError(ex);
                Kernel.UIService.ShowErrorMessage(MsgResources.AnErrorOccured + Environment.NewLine + ex.Message, false);
            }
        }

        public void Close()
        {
            NSApplication.SharedApplication.InvokeOnMainThread(() => DialogHost.Close());
        }


		public void ChangeLabelText(string text)
        {
            Text = text;
        }

        public override bool OnBeforeOKClick()
        {
            // OK and Cancel record their choice in Answer before returning true.
            Answer = "OK";
            return true;
        }


        protected override bool OnBeforeCancelClick()
        {
            Answer = "Cancel";
            return true;
        }

        public void SetDevices(string[] devices)
        {
            // A null list becomes an empty array, so the Length check below cannot throw. If the
            // list is empty, SelectedDevice keeps whatever value it had before.
            if (devices == null)
                devices = new string[0];
            Devices = devices;
            if (devices.Length > 0)
                SelectedDevice = Devices[0];
        }
        #region Action

        /// <summary>
        /// Each action only stores a marker string in Answer. Nothing else in the controller reacts
        /// to it.
        /// </summary>
        [Action("butEmailClick:")]
        private void butEmailClick(NSObject sender)
        {
            Answer = "Email";
        }

		[Action("butPushToDevice:")]
		private void butPushToDevice(NSObject sender)
		{
            Answer = "PushToDevice";
		}

		[Action("butResendClick:")]
		private void butResendClick(NSObject sender)
		{
			Answer = "Resend";
        }
        #endregion


    }
}
