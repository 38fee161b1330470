/*
 * Backs the VNC advanced settings tab. The two compression levels read and write straight through
 * to ConnectionModel.VNC. Two flags track whether each level applies to the preferred encoding:
 * custom compression for Tight, Ultra and ZRLE, and JPEG for Tight and ZRLE. AwakeFromNib sets
 * both flags and starts observing the preferred encoding, ObserveValue recomputes them on each
 * change, and Dispose stops observing.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using AppKit;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("VNCAdvancedTabViewController")]
    public partial class VNCAdvancedTabViewController : BaseSettingsViewController
	{
        private NSArray _propertyInObserver = null;
        /// <summary>
        /// Records that AddObserver ran, so Dispose removes only a registered observer; key-value
        /// observing raises an exception when removing an observer that was never added.
        /// </summary>
        private bool _isObservingEncoding = false;

        public VNCAdvancedTabViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public VNCAdvancedTabViewController(NSCoder coder) : base(coder)
        {
        }

        public VNCAdvancedTabViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor, "VNCAdvancedTabViewController", NSBundle.MainBundle)
		{
		}

        /// <summary>
        /// There is no backing field, so the value always reflects the current connection model.
        /// </summary>
        [Export("customCompressionLevel")]
        public NSNumber CustomCompressionLevel
        {
            get
            {
                return ConnectionModel.VNC.CustomCompressionLevel; 
            }
            set
            {
                WillChangeValue("customCompressionLevel");
                // A null value leaves the stored level unchanged, but observers are still
                // notified, so a bound control re-reads the existing value.
                if (value != null)
                {
                    ConnectionModel.VNC.CustomCompressionLevel = value.Int32Value;
                }
                DidChangeValue("customCompressionLevel");
            }
        }
       
        /// <summary>
        /// Not stored in the model; it is derived from the preferred encoding in AwakeFromNib and
        /// after each change.
        /// </summary>
        private bool _customCompressionLevelEnabled;
        [Export("customCompressionLevelEnabled")]
        public bool CustomCompressionLevelEnabled
        {
            get
            {
                return _customCompressionLevelEnabled;
            }
            set
            {
                WillChangeValue("customCompressionLevelEnabled");
                _customCompressionLevelEnabled = value;
                DidChangeValue("customCompressionLevelEnabled");
            }
        }

        [Export("jPEGCompressionLevel")]
        public NSNumber JPEGCompressionLevel 
        {
            get
            {
                return ConnectionModel.VNC.JPEGCompressionLevel;
            }
            set
            {
                WillChangeValue("jPEGCompressionLevel");
                if (value != null)
                {
                    ConnectionModel.VNC.JPEGCompressionLevel = value.Int32Value;
                }
                DidChangeValue("jPEGCompressionLevel");
            }
        }

		private bool _jPEGCompressionLevelEnabled;
		/// <summary>
		/// The key strings passed to Export, WillChangeValue and DidChangeValue must match exactly,
		/// including the lowercase "jpeg" here.
		/// </summary>
		[Export("jpegCompressionLevelEnabled")]
		public bool JPEGCompressionLevelEnabled
		{
			get
            {
				return _jPEGCompressionLevelEnabled;
			}
			set
            {
				WillChangeValue("jpegCompressionLevelEnabled");
				_jPEGCompressionLevelEnabled = value;
				DidChangeValue("jpegCompressionLevelEnabled");
			}
		}
        
        public new VNCAdvancedTabView View
		{
			get
			{
				return (VNCAdvancedTabView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

            // For example, Ultra enables only custom compression, Tight or ZRLE enables both, and
            // a null encoding disables both.
            CustomCompressionLevelEnabled = ConnectionModel.VNC.VNCPreferredEncodingValue != null && 
                (ConnectionModel.VNC.VNCPreferredEncodingValue.Value == (int)PreferredEncodingEnum.Tight ||
                ConnectionModel.VNC.VNCPreferredEncodingValue.Value == (int)PreferredEncodingEnum.Ultra ||
                ConnectionModel.VNC.VNCPreferredEncodingValue.Value == (int)PreferredEncodingEnum.ZRLE);

            JPEGCompressionLevelEnabled = ConnectionModel.VNC.VNCPreferredEncodingValue != null && 
                (ConnectionModel.VNC.VNCPreferredEncodingValue.Value == (int)PreferredEncodingEnum.Tight || 
                ConnectionModel.VNC.VNCPreferredEncodingValue.Value == (int)PreferredEncodingEnum.ZRLE);

            // Only the new value is requested, so ObserveValue reads it from the change
            // dictionary's new-value key.
            ConnectionModel.VNC.AddObserver(
                this, 
                "VNCPreferredEncodingValue".ToNSString(), 
                NSKeyValueObservingOptions.New, 
                IntPtr.Zero);
            _isObservingEncoding = true;
        }
	
		protected override void Dispose(bool disposing)
        {
            // The observer is removed only on managed disposal and only if it was registered.
            if (disposing && _isObservingEncoding)
            {
                ConnectionModel.VNC.RemoveObserver(this, "VNCPreferredEncodingValue", IntPtr.Zero);
                _isObservingEncoding = false;
            }
            
            base.Dispose(disposing);
        }

        public override void ObserveValue(NSString keyPath, NSObject observed, NSDictionary change, IntPtr context)
        {
            if (observed == ConnectionModel.VNC)
            {
                if (keyPath == "VNCPreferredEncodingValue")
                {
                    // If the new value is not an EnumValueModel, such as NSNull when the encoding
                    // is cleared, the cast gives null and both flags become false.
                    var encoding = change[AppkitConstants.NSKeyValueChangeNewKey] as Client.Scaffolds.EnumValueModel;
                    CustomCompressionLevelEnabled = encoding != null && (encoding.Value == (int)PreferredEncodingEnum.Tight ||
                                                        encoding.Value == (int)PreferredEncodingEnum.Ultra ||
                                                        encoding.Value == (int)PreferredEncodingEnum.ZRLE);

                    JPEGCompressionLevelEnabled = encoding != null && (encoding.Value == (int)PreferredEncodingEnum.Tight ||
                                                        encoding.Value == (int)PreferredEncodingEnum.ZRLE);
                    return;
                }
            }

            // Notifications for other objects or key paths go to the base class.
            base.ObserveValue(keyPath, observed, change, context);
        }
	}
}
