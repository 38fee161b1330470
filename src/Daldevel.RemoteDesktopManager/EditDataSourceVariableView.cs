/*
 * Registers the editing view for a data-source variable with the Objective-C runtime, so a nib can
 * create it through the handle or initWithCoder: constructor.
 */
namespace Daldevel.RemoteDesktopManager
{
    using System.CodeDom.Compiler;
    using Foundation;
    using System;
    using Client;

    [Register("EditDataSourceVariableView")]
    public class EditDataSourceVariableView : BaseView
    {
        public EditDataSourceVariableView(IntPtr handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public EditDataSourceVariableView(NSCoder coder) : base(coder)
        {
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
