/*
 * Registers this view with the Objective-C runtime as PasswordListCredentialSettingsView; it adds
 * no behavior of its own beyond BaseView.
 */
using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PasswordListCredentialSettingsView")]
	public class PasswordListCredentialSettingsView : BaseView
	{
		#region Constructors

		/// <summary>
		/// The runtime uses this when wrapping an existing native instance.
		/// </summary>
		public PasswordListCredentialSettingsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PasswordListCredentialSettingsView(NSCoder coder) : base(coder)
		{
		}

		#endregion
	}
}
