/*
 * Registers a message-tab view with the Objective-C runtime so a nib can create it, adding no
 * behaviour of its own beyond BaseView.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsMessageTabView")]
    public class DataSourceSettingsMessageTabView : BaseView
    {
        public DataSourceSettingsMessageTabView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsMessageTabView(NSCoder coder) : base(coder)
        {
        }
    }
}
