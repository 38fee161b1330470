/*
 * Registers this view with the Objective-C runtime under its own name, so a nib can create it
 * through either the native-handle constructor or the initWithCoder: constructor.
 */
namespace Daldevel.RemoteDesktopManager
{
    using System.CodeDom.Compiler;
    using Foundation;
    using System;
    using Client;

    [Register("DataSourceSettingsCustomVariablesTabView")]
    public class DataSourceSettingsCustomVariablesTabView : BaseView
    {
        public DataSourceSettingsCustomVariablesTabView(IntPtr handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public DataSourceSettingsCustomVariablesTabView(NSCoder coder) : base(coder)
        {
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
