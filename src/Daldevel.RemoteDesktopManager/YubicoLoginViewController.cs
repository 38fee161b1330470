/*
 * Collects a YubiKey code and a "trust this device" choice for a login dialog. Yubikey and
 * TrustThisDevice wrap their fields in change notifications so bound controls see updates. When a
 * dialog host with an OK button exists, AwakeFromNib binds that button's Enabled state to yubikey
 * through StringNotNullOrEmptyValueTransformer.
 */
using Foundation;
using AppKit;

using Client;
using Client.Controls;

using System;
namespace Daldevel.RemoteDesktopManager
{
   [Register("YubicoLoginViewController")]
	public class YubicoLoginViewController : BaseViewController
	{
		#region Properties

        /// <summary>
        /// Setting the property from code posts KVO notifications, so any bound control updates
        /// too.
        /// </summary>
        [Export("trustThisDevice")]
        public bool TrustThisDevice
        {
            get { return _trustThisDevice; }
            set
            {
                WillChangeValue("trustThisDevice");
                _trustThisDevice = value;
                DidChangeValue("trustThisDevice");
            }
        }

        public new YubicoLoginView View
        {
            get { return (YubicoLoginView) base.View; }
        }

        [Export("yubikey")]
        public string Yubikey
        {
            get { return _yubikey; }
            set
            {
                WillChangeValue("yubikey");
                _yubikey = value;
                DidChangeValue("yubikey");
            }
        }
		#endregion

        #region Private Fields

        /// <summary>
        /// This starts false, so the device is untrusted unless the user or code changes it.
        /// </summary>
        private bool _trustThisDevice;
        /// <summary>
        /// It starts as "" rather than null, so the transformer reads an empty string before any
        /// input.
        /// </summary>
        private string _yubikey = string.Empty;

        #endregion

        #region Constructors

        public YubicoLoginViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public YubicoLoginViewController (NSCoder coder) : base(coder) { }

		public YubicoLoginViewController() : base ("YubicoLoginView", NSBundle.MainBundle) {}

		#endregion

		#region NSViewController

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Both DialogHost and its OKButton are checked, so a controller without a host or OK
            // button loads with no binding.
            if (DialogHost?.OKButton != null)
                DialogHost.OKButton.Bind("Enabled".ToNSString(), this, "yubikey", NSDictionary.FromObjectAndKey(new StringNotNullOrEmptyValueTransformer(), AppkitConstants.NSValueTransformerBindingOption));
        }

		#endregion
	}
}
