/*
 * A native view class that is registered with the Objective-C runtime and derives from BaseView.
 * It has one constructor taking a native handle and one taking an NSCoder for loading from an
 * archive.
 */
using System;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using Client;
using ObjCRuntime;
using WebKit;
using AppKit;
using Client.Controls;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedSpiceworksView")]
    public class EmbeddedSpiceworksView : BaseView
    {
        public EmbeddedSpiceworksView(IntPtr handle) : base(handle)
        {
        }
        [Export("initWithCoder:")]
        public EmbeddedSpiceworksView(NSCoder coder) : base(coder)
        { }

        private void ReleaseDesignerOutlets()
        {
        }
	}
}
