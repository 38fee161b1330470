/*
 * Registers an NSWindow subclass under the name MultiVaultAdvancedSearchWindow so a nib can create
 * it. AwakeFromNib only calls the base.
 */
using AppKit;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    [Register("MultiVaultAdvancedSearchWindow")]
    public class MultiVaultAdvancedSearchWindow : NSWindow
    {
        public MultiVaultAdvancedSearchWindow(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public MultiVaultAdvancedSearchWindow(NSCoder coder) : base(coder) { }

        public override void AwakeFromNib()
        {
			base.AwakeFromNib();
        }

    }
}
