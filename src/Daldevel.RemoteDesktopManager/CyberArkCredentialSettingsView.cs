/*
 * Exposes a BaseView subclass to Objective-C, adding only constructors.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("CyberArkCredentialSettingsView")]
	public class CyberArkCredentialSettingsView : global::Client.BaseView {
		public CyberArkCredentialSettingsView (IntPtr handle) : base (handle) {}
		/// <summary>
		/// Runs when the view is decoded from an archive.
		/// </summary>
		[Export ("initWithCoder:")]
		public CyberArkCredentialSettingsView (NSCoder coder) : base (coder) {}
	}
}
