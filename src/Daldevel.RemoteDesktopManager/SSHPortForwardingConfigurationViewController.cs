/*
 * Backs a Cocoa view for SSH port-forwarding settings. Whichever constructor builds it, Init gives
 * it a new SimpleArrayModel; once the nib is loaded, AwakeFromNib fills the Locations and
 * Protocols arrays with one EnumValueModel per enum value. The Export attributes publish these
 * members under Objective-C keys, so the nib's bindings can read them.
 */
using System;
using Foundation;
using AppKit;
using Client.Scaffolds;
using Client;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name, which lets a nib
    /// create it.
    /// </summary>
    [Register("SSHPortForwardingConfigurationViewController")]
    public class SSHPortForwardingConfigurationViewController : NSViewController
    {
        private const string PORT_FORWARDINGS_MODEL = "portForwardingsModel";

        private BaseArrayModel _portForwardingsModel;

        public SSHPortForwardingConfigurationViewController(nint handle) : base(handle)
        {
            Init ();
        }

        [Export("initWithCoder:")]
        public SSHPortForwardingConfigurationViewController(NSCoder coder) : base(coder)
        {
            Init ();
        }

        /// <summary>
        /// Loads the nib named SSHPortForwardingConfigurationView from the main bundle.
        /// </summary>
        public SSHPortForwardingConfigurationViewController() : base("SSHPortForwardingConfigurationView", NSBundle.MainBundle)
        {
            Init ();
        }

        private void Init()
        {
            PortForwardingsModel = new SimpleArrayModel();
        }

        [Export("locations")]
        public NSMutableArray Locations 
        {
            get
            {
                return _locations;
            }
        }

        [Export("protocols")]
        public NSMutableArray Protocols 
        {
            get
            {
                return _protocols;
            }
        }

        /// <summary>
        /// Field initializers run before any constructor body, so both arrays already exist when
        /// AwakeFromNib fills them.
        /// </summary>
        NSMutableArray _locations = new NSMutableArray();
        NSMutableArray _protocols = new NSMutableArray();

        public override void AwakeFromNib()
        {
            var enumHelper = new EnumHelper();
            enumHelper.GetValues<SSHPortForwardingLocation>().ForEach((obj) => {
                _locations.InsertObject("locationsController", this, new EnumValueModel(obj));
            });
            enumHelper.GetValues<SSHPortForwardingProtocol>().ForEach((obj) => {
                _protocols.InsertObject("protocolsController", this, new EnumValueModel(obj));
            });

            // The base call comes after both arrays are filled.
            base.AwakeFromNib();
        }

        [Export("portForwardingsModel")]
        public BaseArrayModel PortForwardingsModel 
        {
            get
            {
                return _portForwardingsModel;
            }
            set
            {
                _portForwardingsModel = value;
            }
        }

        public SSHPortForwardingConfigurationView View
        {
            // The cast throws InvalidCastException if the nib's view is of any other class.
            get { return (SSHPortForwardingConfigurationView)base.View; }
        }
    }
}
