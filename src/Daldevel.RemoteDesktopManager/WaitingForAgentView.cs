/*
 * A view registered under its own class name that only forwards its handle and coder constructors
 * to BaseView.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register(nameof(WaitingForAgentView))]
    public class WaitingForAgentView : BaseView
    {
        public WaitingForAgentView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public WaitingForAgentView(NSCoder coder) : base(coder)
        {
        }
    }
}
