/*
 * Registers a version-tab view with the Objective-C runtime so a nib can create it, with no
 * behaviour added beyond BaseView.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsVersionTabView")]
    public class DataSourceSettingsVersionTabView : BaseView
    {
        public DataSourceSettingsVersionTabView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsVersionTabView(NSCoder coder) : base(coder)
        {
        }
    }
}
