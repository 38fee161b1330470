/*
 * Plain view class backed by a native object, with constructors for wrapping an existing handle
 * and for unarchiving from a nib coder.
 */
using Client;
using Foundation;
using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    public class AppleRemoteDesktopTabView : BaseView
    {
        public AppleRemoteDesktopTabView (IntPtr handle) : base (handle)
        {
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public AppleRemoteDesktopTabView(NSCoder coder) : base(coder)
        {
        }
    }
}
