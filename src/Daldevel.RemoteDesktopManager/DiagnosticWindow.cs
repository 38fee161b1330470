using AppKit;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DiagnosticWindow")]
    public class DiagnosticWindow : NSWindow
    {
        public DiagnosticWindow(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public DiagnosticWindow(NSCoder coder) : base(coder) { }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
