/*
 * Exposes an AppKit view class to the Objective-C runtime, with constructors that pass straight to
 * the base view.
 */
using System;
using AppKit;
using Client;
using Core;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register(nameof(SelectVariablesView))]
    public class SelectVariablesView : BaseView
    {
        /// <summary>
        /// Used when a managed wrapper is made for an existing native instance.
        /// </summary>
        public SelectVariablesView(IntPtr handle) : base(handle)
        {

        }


        /// <summary>
        /// Exported as initWithCoder: so the view can be built when a nib or storyboard is decoded.
        /// </summary>
        [Export("initWithCoder:")]
        public SelectVariablesView(NSCoder coder) : base(coder)
        {

        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
