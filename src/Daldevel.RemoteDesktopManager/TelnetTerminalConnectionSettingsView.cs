/*
 * Registers this BaseView subclass under an Objective-C class name so AppKit can create it; both
 * constructors just pass their argument to the base class.
 */
using Client;
using Foundation;
using System;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("TelnetTerminalConnectionSettingsView")]
    public class TelnetTerminalConnectionSettingsView : BaseView
	{
		public TelnetTerminalConnectionSettingsView (IntPtr handle) : base (handle)
		{
		}

        [Export("initWithCoder:")]
        public TelnetTerminalConnectionSettingsView(NSCoder coder) : base(coder)
        {
        }
    }
}
