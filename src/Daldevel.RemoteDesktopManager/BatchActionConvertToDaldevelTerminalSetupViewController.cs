/*
 * Controller for a setup screen that lets the user choose a connection type, exposing that choice
 * to Cocoa bindings through key-value coded properties. The list of options is built once from the
 * enum and cached. The bound selection converts between an EnumValueModel from that list and a
 * private enum field, which other code reads through ConnectionType. Setting the selection raises
 * will-change and did-change notifications around the update, so observers see the new value.
 */
using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Client.Scaffolds;
using Foundation;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("BatchActionConvertToDaldevelTerminalSetupViewController")]
	public class BatchActionConvertToDaldevelTerminalSetupViewController : BaseViewController
    {
	    /// <summary>
	    /// Null until the options list is first read, then reused.
	    /// </summary>
	    private NSArray _availableConnectionTypes;
        /// <summary>
        /// Stays Ssh until a selection is set through the binding.
        /// </summary>
        private BatchActionDaldevelTerminalConnectionType _connectionType = BatchActionDaldevelTerminalConnectionType.Ssh;

	    public BatchActionConvertToDaldevelTerminalSetupViewController (IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchActionConvertToDaldevelTerminalSetupViewController (NSCoder coder) : base(coder)
		{
		}

        /// <summary>
        /// Passes the view's nib name and the main bundle to the base.
        /// </summary>
        public BatchActionConvertToDaldevelTerminalSetupViewController() : base("BatchActionConvertToDaldevelTerminalSetupView", NSBundle.MainBundle)
	    {
            
	    }

	    public BatchActionDaldevelTerminalConnectionType ConnectionType => _connectionType;

	    public new BatchActionConvertToDaldevelTerminalSetupView View => (BatchActionConvertToDaldevelTerminalSetupView)base.View;

        [Export("availableConnectionTypes")]
	    private NSArray availableConnectionTypes
        {
            get
            {
                // Built only once, so every read returns the same array.
                if (_availableConnectionTypes == null)
                    _availableConnectionTypes = UIHelper.GetEnumValues<BatchActionDaldevelTerminalConnectionType>();

                return _availableConnectionTypes;
            }
        }

        [Export("connectionType")]
        private EnumValueModel connectionType
	    {
	        // Finds the list entry whose Value equals the field's integer value, or returns null
	        // if no entry matches.
	        get => availableConnectionTypes.ToManagedArray<EnumValueModel>().FirstOrDefault(y => y.Value == (int) _connectionType);
	        set
	        {
	            WillChangeValue("connectionType");

	            // A null selection, or a Value that is not a defined member, becomes Other instead
	            // of an invalid cast.
	            if (value == null || !Enum.IsDefined(typeof(BatchActionDaldevelTerminalConnectionType), value.Value))
	            {
	                _connectionType = BatchActionDaldevelTerminalConnectionType.Other;
	            }
	            else
	            {
	                _connectionType = (BatchActionDaldevelTerminalConnectionType)value.Value;
	            }

	            DidChangeValue("connectionType");
	        }
	    }
	}
}
