/*
 * Backs the settings tab that chooses how a session selects its display and which numbered display
 * to use. AskToShareDisplay, ShareDisplay and VirtualDisplay each compare the model's
 * ARDSessionSelectRequestType with one enum value, so they behave as mutually exclusive choices.
 * Setting one of them to true stores its value, and the keyPathsForValuesAffecting methods make
 * each refresh when a sibling changes. A custom-display flag follows the model's select-display
 * value through key-value observing, registered in AwakeFromNib and removed in Dispose. The
 * display number is kept one-based in DisplayValue while editing and written back as a zero-based
 * index on OK.
 */
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using System;
using System.Linq;

#pragma warning disable CS0612 // type or member is obsolete

namespace Daldevel.RemoteDesktopManager
{
    public partial class AppleRemoteDesktopSettingsTabViewController : BaseSettingsViewController
    {
        NSArray _density;
        bool _customDisplayVisible;
        int _displayValue;
        /// <summary>
        /// Default bounds exposed to bindings for the display number, 1 through 25.
        /// </summary>
        int _maxDisplayValue = 25;
        int _minDisplayValue = 1;

        public AppleRemoteDesktopSettingsTabViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public AppleRemoteDesktopSettingsTabViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        public AppleRemoteDesktopSettingsTabViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "AppleRemoteDesktopSettingsTabViewController", NSBundle.MainBundle)
        {
            Initialize();
        }

        [Export("askToShareDisplay")]
        public bool AskToShareDisplay
        {
            get
            {

                return ConnectionModel.Connection.VNC.ARDSessionSelectRequestType == ARDSessionSelectRequestType.AskToConfirm;
            }
            set
            {
                //always notify before a change
                WillChangeValue("AskToShareDisplay");

                // Setting false leaves the model alone; the choice changes only when another
                // option is set true, which keeps exactly one of the three options reading true.
                if (value)
                {
                    ConnectionModel.Connection.VNC.ARDSessionSelectRequestType = ARDSessionSelectRequestType.AskToConfirm;
                }

                DidChangeValue("AskToShareDisplay");
            }
        }

        /// <summary>
        /// Bindable flag that is true when the select-display choice is Custom; it is kept in sync
        /// by ObserveValue.
        /// </summary>
        [Export("customDisplayVisible")]
        public bool CustomDisplayVisible
        {
            get
            {
                return _customDisplayVisible;
            }
            set
            {
                //always notify before a change
                WillChangeValue("customDisplayVisible");
                _customDisplayVisible = value;
                DidChangeValue("customDisplayVisible");
            }
        }

        /// <summary>
        /// One-based display number edited through bindings; the model is updated from it only in
        /// OnBeforeOKClick.
        /// </summary>
        [Export("displayValue")]
        public int DisplayValue
        {
            get
            {
                return _displayValue;
            }
            set
            {
                //always notify before a change
                WillChangeValue("displayValue");
                _displayValue = value;
                DidChangeValue("displayValue");
            }
        }

        [Export("maxDisplayValue")]
        public int MaxDisplayValue
        {
            get
            {
                return _maxDisplayValue;
            }
            set
            {
                //always notify before a change
                WillChangeValue("MaxDisplayValue");
                _maxDisplayValue = value;
                DidChangeValue("MaxDisplayValue");
            }
        }

        [Export("minDisplayValue")]
        public int MinDisplayValue
        {
            get
            {
                return _minDisplayValue;
            }
            set
            {
                //always notify before a change
                WillChangeValue("MinDisplayValue");
                _minDisplayValue = value;
                DidChangeValue("MinDisplayValue");
            }
        }

        [Export("shareDisplay")]
        public bool ShareDisplay
        {
            get
            {
                return ConnectionModel.Connection.VNC.ARDSessionSelectRequestType == ARDSessionSelectRequestType.LocalShareDisplay;
            }
            set
            {
                //always notify before a change
                WillChangeValue("ShareDisplay");

                // As with the other options, false is ignored so the stored choice is never
                // cleared.
                if (value)
                {
                    ConnectionModel.Connection.VNC.ARDSessionSelectRequestType = ARDSessionSelectRequestType.LocalShareDisplay;
                }

                DidChangeValue("ShareDisplay");

            }
        }
        public new AppleRemoteDesktopSettingsTabView View
        {
            get
            {
                return (AppleRemoteDesktopSettingsTabView)base.View;
            }
        }
        
        [Export("virtualDisplay")]
        public bool VirtualDisplay
        {
            get
            {
                return ConnectionModel.Connection.VNC.ARDSessionSelectRequestType == ARDSessionSelectRequestType.VirtualDisplay;
            }
            set
            {
                //always notify before a change
                WillChangeValue("VirtualDisplay");

                // Only a true value changes the model, and the sibling properties are refreshed
                // through their affecting key paths.
                if (value)
                {
                    ConnectionModel.Connection.VNC.ARDSessionSelectRequestType = ARDSessionSelectRequestType.VirtualDisplay;
                }

                DidChangeValue("VirtualDisplay");
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // New connections default the VNC authentication type to VeNCrypt, looked up as an
            // EnumValueModel by its byte value cast to nuint.
            if (IsNew)
                ConnectionModel.VNC.VNCAuthentificationTypeValue = AvailableVNCAuthentificationType.GetItem<EnumValueModel>((nuint)(byte)VNCAuthentificationType.VeNCrypt);

            // True only when a select-display value exists and equals the Custom enum value.
            CustomDisplayVisible = ConnectionModel.VNC.VNCSelectDisplayValue != null && ConnectionModel.VNC.VNCSelectDisplayValue.Value == (int)VncSelectDisplayType.Custom;
            // The New option supplies the value that ObserveValue reads, and this registration is
            // removed in Dispose.
            ConnectionModel.VNC.AddObserver(this, "VNCSelectDisplayValue", NSKeyValueObservingOptions.New, IntPtr.Zero);

            // Converts the model's zero-based index to the one-based number shown; for example,
            // index 0 shows as display 1.
            DisplayValue = ConnectionModel.VNC.SelectDisplayIndex + 1;
        }


        /// <summary>
        /// Tells key-value observing that AskToShareDisplay may change whenever either sibling key
        /// changes, so bound controls refresh when another option is picked.
        /// </summary>
        [Export("keyPathsForValuesAffectingAskToShareDisplay")]
        public static NSSet GetKeyPathsForValuesAffectingAskToShareDisplay()
        {
            return new NSSet("ShareDisplay", "VirtualDisplay");
        }
        [Export("keyPathsForValuesAffectingShareDisplay")]
        public static NSSet GetKeyPathsForValuesAffectingShareDisplay()
        {
            return new NSSet("AskToShareDisplay", "VirtualDisplay");
        }

        [Export("keyPathsForValuesAffectingVirtualDisplay")]
        public static NSSet GetKeyPathsForValuesAffectingVirtualDisplay()
        {
            return new NSSet("ShareDisplay", "AskToShareDisplay");
        }

        public override void ObserveValue(NSString keyPath, NSObject observed, NSDictionary change, IntPtr context)
        {
            if (observed == ConnectionModel.VNC)
            {
                if (keyPath == "VNCSelectDisplayValue")
                {
                    // Same test as in AwakeFromNib, applied to the new value from the change
                    // dictionary.
                    CustomDisplayVisible = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel != null && (change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel).Value == (int)VncSelectDisplayType.Custom;

                    // Handled notifications stop here; any other key path or object goes to the
                    // base class.
                    return;
                }
            }

            base.ObserveValue(keyPath, observed, change, context);
        }

        public override bool OnBeforeOKClick()
        {
            // Converts back to zero-based before base processing runs; for example, display 3 is
            // stored as index 2.
            ConnectionModel.VNC.SelectDisplayIndex = DisplayValue - 1;

            return base.OnBeforeOKClick();
        }

        protected override void Dispose(bool disposing)
        {
            // Both the model and its VNC section are checked before removing the observer that
            // AwakeFromNib added to that section.
            if (ConnectionModel != null)
            {
                if (ConnectionModel.VNC != null)
                {
                    ConnectionModel.VNC.RemoveObserver(this, "VNCSelectDisplayValue", IntPtr.Zero);
                }
            }

            base.Dispose(disposing);
        }
    }
}
