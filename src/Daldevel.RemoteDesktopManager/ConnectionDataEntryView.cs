/*
 * A registered view class with no behaviour of its own that also implements IFittedView; it only
 * forwards the two standard constructors to BaseView.
 */
using System;
using Core;
using Core.Graphics;
using AppKit;
using Foundation;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Managers;
using AVFoundation;
using AppDelegate = Daldevel.RemoteDesktopManager.AppDelegate;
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

        /// <summary>
        /// Runs when the view is unarchived from a nib through initWithCoder:.
        /// </summary>
        [Export("initWithCoder:")]
        public ConnectionDataEntryView(NSCoder coder) : base(coder)
        {

        }

        private void ReleaseDesignerOutlets()
        {

        }
    }

}
