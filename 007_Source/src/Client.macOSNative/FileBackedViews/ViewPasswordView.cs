using System;
using CoreGraphics;
using Core;
using Core.Graphics;
using Core.Presentation;
using Core.Hardware.Mac;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;
using AVFoundation;
using SegmentedController;
using Core.Security;
using RDM.Native.Client;
using RDM.Native.Client.Classes;
using RDM.Native.Client.Helpers;
using UI = Daldevel.RemoteDesktopManager.Managers.ImageResources;
using Daldevel.RemoteDesktopManager.Properties;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ViewPasswordView")]
    public class ViewPasswordView :BaseView
    {
        public ViewPasswordView (IntPtr handle) : base (handle)
        {

        } 

        [Export("initWithCoder:")]
        public ViewPasswordView (NSCoder coder) : base (coder)
        {

        }

        private void ReleaseDesignerOutlets ()
        {

        }
    }
}
