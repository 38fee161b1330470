/*
 * Repositories tab view for security management; its constructors only forward the native handle
 * or coder to BaseView.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SecurityManagementRepositoriesTabView : Client.BaseView
	{
		public SecurityManagementRepositoriesTabView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public SecurityManagementRepositoriesTabView (NSCoder coder) : base (coder)
		{
		}
	}
}
