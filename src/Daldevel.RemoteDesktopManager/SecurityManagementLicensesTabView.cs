/*
 * Declares an AppKit view registered with Objective-C, adding only the constructors native code
 * needs to create it.
 */
using System;

using Client;

using AppKit;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SecurityManagementLicensesTabView")]
    public class SecurityManagementLicensesTabView : BaseView
    {
        /// <summary>
        /// Lets the runtime wrap an existing native instance.
        /// </summary>
        public SecurityManagementLicensesTabView (IntPtr handle) : base (handle)
        {
        }

        /// <summary>
        /// Called when unarchiving from a nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public SecurityManagementLicensesTabView(NSCoder coder) : base(coder)
        {
        }
    }
}
