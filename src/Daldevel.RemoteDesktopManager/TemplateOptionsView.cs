/*
 * A view registered with the Objective-C runtime that adds nothing to BaseView except the two
 * native constructors.
 */
using System;
using Foundation;
using Client;
using System.Timers;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("TemplateOptionsView")]
    public partial class TemplateOptionsView : BaseView
    {
        /// <summary>
        /// Used when the runtime wraps an existing native object by its handle.
        /// </summary>
        public TemplateOptionsView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Runs when the view is unarchived, such as from a nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public TemplateOptionsView(NSCoder coder) : base(coder)
        {
        }
    }
}
