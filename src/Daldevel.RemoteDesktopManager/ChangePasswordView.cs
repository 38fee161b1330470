/*
 * Registers this view with the Objective-C runtime so that AppKit can create it from a native
 * handle or from a nib coder.
 */
using System;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ChangePasswordView")]
	public partial class ChangePasswordView : Client.BaseView
	{
		public ChangePasswordView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ChangePasswordView(NSCoder coder) : base(coder)
		{
		}
	}
}
