using System;
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    // The window of the player of terminal session recordings (.trp files).
    [Register("TrpPlayerWindow")]
    public class TrpPlayerWindow : NSWindow
    {
        public TrpPlayerWindow(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public TrpPlayerWindow(NSCoder coder) : base(coder) { }
    }
}
