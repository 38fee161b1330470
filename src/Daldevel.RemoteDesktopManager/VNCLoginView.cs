/*
 * Registers VNCLoginView with the Objective-C runtime and adds no behaviour beyond BaseView.
 */
using System;

using Foundation;
using AppKit;
using Client;
// ReSharper disable UnusedMember.Local
// ReSharper disable UnusedMember.Global

namespace Daldevel.RemoteDesktopManager
{
    [Register("VNCLoginView")]
    public class VNCLoginView : BaseView
    {
        #region Constructors

        public VNCLoginView(IntPtr handle) : base(handle) { }

        /// <summary>
        /// Exporting this selector lets AppKit build the view when unarchiving it from a coder.
        /// </summary>
        [Export("initWithCoder:")]
        public VNCLoginView(NSCoder coder) : base(coder) { }

        #endregion
    }
}
