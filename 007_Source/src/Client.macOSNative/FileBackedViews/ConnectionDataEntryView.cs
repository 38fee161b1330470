using System;
using Core;
using Core.Graphics;
using Core.Presentation;
using Core.Hardware.Mac;
using AppKit;
using Foundation;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Managers;
using AVFoundation;
using AppDelegate = Daldevel.RemoteDesktopManager.AppDelegate;
using SegmentedController;
using Core.Security;
using RDM.Native.Client;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ConnectionDataEntryView")]
    public class ConnectionDataEntryView
        : BaseView, IFittedView 
    {
        public ConnectionDataEntryView(IntPtr handle) : base(handle)
        {
            
        } 

        [Export("initWithCoder:")]
        public ConnectionDataEntryView(NSCoder coder) : base(coder)
        {

        }

        private void ReleaseDesignerOutlets()
        {

        }
    }

}
