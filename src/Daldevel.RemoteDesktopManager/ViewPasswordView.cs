/*
 * A registered view class with no behaviour of its own; it only passes the native-handle and coder
 * constructors to BaseView for nib loading.
 */
using System;
using CoreGraphics;
using Core;
using Core.Graphics;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;
using AVFoundation;
using UI = Daldevel.RemoteDesktopManager.Managers.ImageResources;
using Daldevel.RemoteDesktopManager.Properties;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ViewPasswordView")]
    public class ViewPasswordView :BaseView
    {
        /// <summary>
        /// Used when the runtime wraps an existing native object by its handle.
        /// </summary>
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
