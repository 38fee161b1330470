/*
 * Registers a view class named MultiVaultSearchItemTextView so a nib can create it. It adds
 * nothing beyond BaseView's two constructors.
 */
using System;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("MultiVaultSearchItemTextView")]
    public class MultiVaultSearchItemTextView : BaseView
    {
        public MultiVaultSearchItemTextView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public MultiVaultSearchItemTextView(NSCoder coder) : base(coder) { }
    }
}
