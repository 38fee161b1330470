/*
 * Registers a Cocoa view under a fixed Objective-C name; it adds no behaviour and just forwards
 * both native construction paths to its base view.
 */
using System;

using Foundation;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedOneDriveView")]
    public class EmbeddedOneDriveView : Client.BaseView
    {        
        /// <summary>
        /// Runs when the runtime wraps an existing native instance by its handle.
        /// </summary>
        public EmbeddedOneDriveView(IntPtr handle) : base (handle)
        {           
        }

        /// <summary>
        /// Runs when the view is unarchived from an interface file.
        /// </summary>
        [Export("initWithCoder:")]
        public EmbeddedOneDriveView(NSCoder coder) : base(coder)
        {           
        }
    }
}
