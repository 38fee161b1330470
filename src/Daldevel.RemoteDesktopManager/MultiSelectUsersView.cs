using AppKit;
using Client;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;
using System;
using System.CodeDom.Compiler;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    public partial class MultiSelectUsersView : BaseView
    {
        // Called when created from unmanaged code
        public MultiSelectUsersView(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public MultiSelectUsersView(NSCoder coder) : base(coder)
        {
        }
    }
}
