/*
 * Registers VisionAppPasswordView with the Objective-C runtime; it only forwards its two
 * constructors to BaseView.
 */
using System;

using Foundation;
using AppKit;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("VisionAppPasswordView")]
	public class VisionAppPasswordView : BaseView
	{
        #region Constructors

        /// <summary>
        /// The runtime uses this to wrap an existing native object.
        /// </summary>
        public VisionAppPasswordView (IntPtr handle) : base (handle) { }

        [Export("initWithCoder:")]
        public VisionAppPasswordView(NSCoder coder) : base(coder) { }

		#endregion
	}
}
