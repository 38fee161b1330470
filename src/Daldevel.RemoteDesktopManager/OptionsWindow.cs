/*
 * Declares the AppKit window that the Objective-C runtime knows as OptionsWindow and only passes
 * construction through to the base window.
 */
using System;

using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;
using Client;
using Client.Controls;

namespace Daldevel.RemoteDesktopManager
{
    [Register("OptionsWindow")]
    public partial class OptionsWindow : BaseWindow
    {
        public OptionsWindow(IntPtr handle) : base(handle) { }

        /// <summary>
        /// The runtime calls this constructor when it loads the window from an archive such as a
        /// nib.
        /// </summary>
        [Export("initWithCoder:")]
        public OptionsWindow(NSCoder coder) : base(coder) { }
    }
}
