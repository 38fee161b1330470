/*
 * Defines a view that a nib can create from either a native handle or a coder.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Registered under "MyAccountSettingsView", so a nib refers to this class by that name and not
	/// by the C# class name.
	/// </summary>
	[Register("MyAccountSettingsView")]

    public class PasswordUserNameMyAccountSettingsView : BaseView
	{
		public PasswordUserNameMyAccountSettingsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PasswordUserNameMyAccountSettingsView(NSCoder coder) : base(coder)
		{
		}
	}
}
