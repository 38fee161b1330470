/*
 * Managed counterpart of a native view, registered with the runtime so it can be wrapped or
 * unarchived.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SSHCommandLineConnectionSettingsView")]
	public class SSHCommandLineConnectionSettingsView : Client.BaseView
	{

		public SSHCommandLineConnectionSettingsView (IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SSHCommandLineConnectionSettingsView (NSCoder coder) : base(coder)
		{
		}
	}
}
