/*
 * Registers YubicoLoginView with the Objective-C runtime; its two constructors only forward to
 * BaseView.
 */
using System;

using Foundation;
using AppKit;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("YubicoLoginView")]
	public class YubicoLoginView : BaseView
	{
		#region Constructors

		public YubicoLoginView (IntPtr handle) : base (handle) { }

        /// <summary>
        /// Lets AppKit create the view from an archive.
        /// </summary>
        [Export("initWithCoder:")]
        public YubicoLoginView(NSCoder coder) : base(coder) { }

		#endregion
	}
}
