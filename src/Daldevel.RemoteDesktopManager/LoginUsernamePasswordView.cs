/*
 * Registers this view with the Objective-C runtime as LoginUsernamePasswordView; it adds no
 * behavior of its own beyond BaseView.
 */
using System;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("LoginUsernamePasswordView")]
	public class LoginUsernamePasswordView : BaseView
	{
		#region Constructors

		/// <summary>
		/// The runtime uses this when wrapping an existing native instance.
		/// </summary>
		public LoginUsernamePasswordView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public LoginUsernamePasswordView(NSCoder coder) : base(coder)
		{
		}

		#endregion
	}
}
