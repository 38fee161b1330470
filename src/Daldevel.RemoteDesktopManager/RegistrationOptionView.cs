/*
 * Cocoa-registered view with only the handle and coder constructors the runtime needs to build it
 * from a nib, adding nothing to BaseView.
 */
using System;
using Foundation;
using AppKit;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("RegistrationOptionView")]
    public class RegistrationOptionView : BaseView
    {
        public RegistrationOptionView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public RegistrationOptionView(NSCoder coder) : base(coder)
        {
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
