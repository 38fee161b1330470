/*
 * Registers a serial-tab view with the Objective-C runtime so a nib can create it; both
 * constructors only forward to the base.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsSerialTabView")]
    public class DataSourceSettingsSerialTabView : BaseView
    {
        public DataSourceSettingsSerialTabView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsSerialTabView(NSCoder coder) : base(coder)
        {
        }
    }
}
