/*
 * Registers the settings container view with the Objective-C runtime for nib creation; its
 * constructors only forward to BaseView.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsView")]
    public class DataSourceSettingsView : BaseView
    {
        public DataSourceSettingsView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsView(NSCoder coder) : base(coder)
        {
        }
    }
}
