/*
 * Declares a Cocoa view registered with the Objective-C runtime; it adds nothing to its base view
 * beyond the constructors that native code calls.
 */
using System;
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ConnectionSessionToolView")]
    public class ConnectionSessionToolView : Client.BaseView
    {
        #region Constructors

        public ConnectionSessionToolView(IntPtr handle)
            : base(handle)
        {
        }

        /// <summary>
        /// Cocoa calls this constructor when it creates the view from an archived interface, such
        /// as a nib file.
        /// </summary>
        [Export("initWithCoder:")]
        public ConnectionSessionToolView(NSCoder coder)
            : base(coder)
        {

        }

        #endregion

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
