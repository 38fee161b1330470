/*
 * Exposes a BaseView subclass to Objective-C without adding any behaviour.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Native lookups use this exact name, so changing it breaks them.
	/// </summary>
	[Register ("CyberArkAimCredentialSettingsView")]
	public class CyberArkAimCredentialSettingsView : global::Client.BaseView {
		public CyberArkAimCredentialSettingsView (IntPtr handle) : base (handle) {}
		[Export ("initWithCoder:")]
		public CyberArkAimCredentialSettingsView (NSCoder coder) : base (coder) {}

	}
}
