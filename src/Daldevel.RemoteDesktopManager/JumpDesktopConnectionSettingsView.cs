/*
 * Registers this view under an Objective-C class name so AppKit can create it from a native handle
 * or from an archive.
 */
using System;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("JumpDesktopConnectionSettingsView")]
	public class JumpDesktopConnectionSettingsView : BaseView
	{
		public JumpDesktopConnectionSettingsView (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// AppKit calls this when it decodes the view from an archive.
		/// </summary>
		[Export ("initWithCoder:")]
		public JumpDesktopConnectionSettingsView (NSCoder coder) : base (coder)
		{
		}
	}
}
