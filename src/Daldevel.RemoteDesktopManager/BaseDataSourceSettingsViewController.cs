/*
 * Base class for the data-source settings tab controllers. It holds the settings model they share
 * and exposes it to Cocoa bindings under the key "dataSourceSettingsModel", and it offers the
 * standard constructors for creation from code, from a native handle, from a coder or from a nib.
 */
using System;
using AppKit;
using Client;
using Client.Scaffolds;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public class BaseDataSourceSettingsViewController : BaseViewController
    {
        private DataSourceSettingsModel _dataSourceSettingsModel;

        public BaseDataSourceSettingsViewController()
        {
        }

        public BaseDataSourceSettingsViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public BaseDataSourceSettingsViewController(NSCoder coder) : base(coder)
        {
        }

        public BaseDataSourceSettingsViewController(string nibName, NSBundle bundle)
            : base(nibName, bundle)
        {
        }

        [Export("dataSourceSettingsModel")]
        public DataSourceSettingsModel DataSourceSettingsModel
        {
            get => _dataSourceSettingsModel;
            set
            {
                // Wrapping the assignment in will/did change notifies anything observing this key,
                // so bound views pick up a newly assigned model.
                WillChangeValue("dataSourceSettingsModel");
                _dataSourceSettingsModel = value;
                DidChangeValue("dataSourceSettingsModel");
            }
        }
    }
}
