using AppKit;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    [Register("AdvancedSearchWindow")]
    public class AdvancedSearchWindow : NSWindow
    {
        public AdvancedSearchWindow(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public AdvancedSearchWindow(NSCoder coder) : base(coder) { }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
