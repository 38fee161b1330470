/*
 * Declares the AppKit view for the schema error dialog, registered by name, with constructors for
 * native wrapping and nib unarchiving.
 */
namespace Daldevel.RemoteDesktopManager
{
    using Client;
    using Foundation;
    using System;
    using AppKit;

    [Register("SchemaErrorView")]
    public partial class SchemaErrorView : BaseView
    {
        public SchemaErrorView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SchemaErrorView(NSCoder coder) : base(coder)
        {
        }
    }
}
