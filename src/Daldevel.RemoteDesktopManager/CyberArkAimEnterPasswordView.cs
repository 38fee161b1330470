/*
 * Registers a BaseView subclass with Objective-C so native code can instantiate it.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("CyberArkAimEnterPasswordView")]
	public class CyberArkAimEnterPasswordView : global::Client.BaseView {
		/// <summary>
		/// Wraps an existing native object.
		/// </summary>
		public CyberArkAimEnterPasswordView (IntPtr handle) : base (handle) {}
		[Export ("initWithCoder:")]
		public CyberArkAimEnterPasswordView (NSCoder coder) : base (coder) {}
	}
}
