/*
 * A view class with no behaviour of its own, registered under its class name so Objective-C and
 * nib loading can create it; it only forwards the two standard constructors to BaseView.
 */
using System;
using Core;
using Core.Graphics;
using AppKit;
using Foundation;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Managers;
using AVFoundation;
using AppDelegate = Daldevel.RemoteDesktopManager.AppDelegate;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ConnectionContactView")]
    public class ConnectionContactView : BaseView
    {
        /// <summary>
        /// Used when the runtime wraps an existing native object by its handle.
        /// </summary>
        public ConnectionContactView(IntPtr handle) : base(handle)
        {
            
        } 

        /// <summary>
        /// Mapped to the Objective-C initWithCoder: initializer, which runs when the view is
        /// unarchived from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public ConnectionContactView(NSCoder coder) : base(coder)
        {

        }

        private void ReleaseDesignerOutlets()
        {

        }
    }

}
