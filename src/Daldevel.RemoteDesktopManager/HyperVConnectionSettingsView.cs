/*
 * Registers a native view class under the name HyperVConnectionSettingsView so interface files can
 * create it and the Hyper-V settings controller can cast its View to it; it adds nothing to
 * BaseView.
 */
using System;

using CoreGraphics;
using Foundation;
using AppKit;

using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
    [Register("HyperVConnectionSettingsView")]
    public class HyperVConnectionSettingsView : BaseView
    {
        #region Constructors

        /// <summary>
        /// Used by the Objective-C runtime to wrap an existing native instance by its handle.
        /// </summary>
        public HyperVConnectionSettingsView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public HyperVConnectionSettingsView(NSCoder coder) : base(coder) { }

        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }
}
