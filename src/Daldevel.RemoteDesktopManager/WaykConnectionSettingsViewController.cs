/*
 * Edits the Wayk part of a connection in a settings view; its attribute ties it to
 * WaykConnectionTypeDescriptor. Username and friendly name read and write the model directly.
 * IsPfp and IsSrd are flags derived from the type pop-up's selected index and are recomputed
 * whenever that pop-up is activated. When the nib loads, the port selector and the password view
 * are bound to the model, and before OK the den settings are rewritten according to the den
 * source.
 */
using System;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [EditorForTypeDescriptor(typeof(WaykConnectionTypeDescriptor))]
    [Register ("WaykConnectionSettingsViewController")]
    public partial class WaykConnectionSettingsViewController : BaseSettingsViewController
    {  
        /// <summary>
        /// Backing fields for three flags; each property setter brackets its store with
        /// WillChangeValue and DidChangeValue so that observers of the key update.
        /// </summary>
        private bool _loginEnabled;
        private bool _isPfp;
        private bool _isSrd;

        public new WaykConnectionSettingsView View => (WaykConnectionSettingsView)base.View;

        [Export("loginEnabled")]
        public bool LoginEnabled
        {
            get => _loginEnabled;
            set
            {
                WillChangeValue("loginEnabled");
                _loginEnabled = value;
                DidChangeValue("loginEnabled");
            }
        }

        [Export("isPfp")]
        public bool IsPfp
        {
            get => _isPfp;
            set
            {
                WillChangeValue("isPfp");
                _isPfp = value;
                DidChangeValue("isPfp");
            }
        }
        
        [Export("isSrd")]
        public bool IsSrd
        {
            get => _isSrd;
            set
            {
                WillChangeValue("isSrd");
                _isSrd = value;
                DidChangeValue("isSrd");
            }
        }

        /// <summary>
        /// There is no backing field: the value lives in ConnectionModel.Wayk, so ConnectionModel
        /// must be set before this property is read or written.
        /// </summary>
        [Export("username")]
        public string Username
        {
            get => ConnectionModel.Wayk.Username;
            set
            {
                WillChangeValue("username");
                ConnectionModel.Wayk.Username = value;
                DidChangeValue("username");
            }
        }
        
        [Export("friendlyName")]
        public string FriendlyName
        {
            get => ConnectionModel.Wayk.FriendlyName;
            set
            {
                WillChangeValue("friendlyName");
                ConnectionModel.Wayk.FriendlyName = value;
                DidChangeValue("friendlyName");
            }
        }

        public WaykConnectionSettingsViewController(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public WaykConnectionSettingsViewController(NSCoder coder) : base(coder)
        {
        }

        public WaykConnectionSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, nameof(WaykConnectionSettingsViewController), NSBundle.MainBundle)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Called before the Activated handler is attached so that the flags match the pop-up's
            // initial selection; the handler only covers later activations.
            HandleWaykDenVisibility();

            psWaykPort!.Bind(@"port".ToNSString(), ConnectionModel.Wayk, @"port", ObjectHelper.NSDictionaryEmpty);
            pvWaykPassword!.ShowToggleButton = true;
            pvWaykPassword.ShowOptionButton = true;
            // The continuously-updates option pushes each keystroke into the Wayk password instead
            // of waiting for editing to end; the strategy binding below targets ConnectionModel
            // itself, not its Wayk part.
            pvWaykPassword.TextField.Bind(@"value".ToNSString(), ConnectionModel.Wayk, @"password", NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            pvWaykPassword.Bind(@"passwordStrategy".ToNSString(), ConnectionModel, @"passwordStrategy", ObjectHelper.NSDictionaryEmpty);

            cbType!.Activated += CbType_Activated;
        }

        /// <summary>
        /// Maps the selected index to the flags: index 1 sets only IsPfp, index 3 sets only IsSrd,
        /// and any other index, including -1 when nothing is selected, clears both. For example,
        /// choosing the fourth item gives IsSrd true and IsPfp false.
        /// </summary>
        void HandleWaykDenVisibility()
        {
            if (cbType.IndexOfSelectedItem == 1)
            {
                IsPfp = true;
                IsSrd = false;
            }
            else if (cbType.IndexOfSelectedItem == 3)
            {
                IsSrd = true;
                IsPfp = false;
            }
            else
            {
                IsSrd = false;
                IsPfp = false;
            }
        }

        /// <summary>
        /// Rewrites the den settings from WaykDenSource: Default or Standard turns UseWaykDen on,
        /// and Custom turns it off, each clearing DenAddress. Any other source is left unchanged,
        /// and the method always returns true.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (ConnectionModel.Connection.Wayk.WaykDenSource == WaykDenSource.Default ||
                ConnectionModel.Connection.Wayk.WaykDenSource == WaykDenSource.Standard)
            {
                ConnectionModel.Connection.Wayk.UseWaykDen = true;
                ConnectionModel.Connection.Wayk.DenAddress = @"";
            }

            if (ConnectionModel.Connection.Wayk.WaykDenSource == WaykDenSource.Custom)
            {
                ConnectionModel.Connection.Wayk.UseWaykDen = false;
                ConnectionModel.Connection.Wayk.DenAddress = @"";
            }

            return true;
        }

        private void CbType_Activated(object sender, EventArgs e)
        {
            HandleWaykDenVisibility();
        }
    }
}
