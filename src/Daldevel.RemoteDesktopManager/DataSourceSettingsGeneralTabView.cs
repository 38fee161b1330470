/*
 * Registers a BaseView subclass under its own name with the Objective-C runtime so a nib can
 * create it; both constructors only forward to the base.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsGeneralTabView")]
    public class DataSourceSettingsGeneralTabView : BaseView
    {
        public DataSourceSettingsGeneralTabView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsGeneralTabView(NSCoder coder) : base(coder)
        {
        }
    }
}
