/*
 * Declares an AppKit view, registered with the Objective-C runtime as ProfilerLevelView, which
 * adds no behavior beyond what BaseView provides.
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
    [Register("ProfilerLevelView")]
    public class ProfilerLevelView : BaseView
    {
        #region Constructors

        public ProfilerLevelView(IntPtr handle) : base(handle) { }

        /// <summary>
        /// Used when the view is loaded from an archived interface file.
        /// </summary>
        [Export("initWithCoder:")]
        public ProfilerLevelView(NSCoder coder) : base(coder) { }

        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }
}
