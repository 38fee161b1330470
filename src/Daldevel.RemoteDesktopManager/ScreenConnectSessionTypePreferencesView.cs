/*
 * Declares the view class for the ScreenConnect session-type preferences pane, registered under
 * its own name so the Objective-C runtime can create it.
 */
using System;

using Foundation;
using AppKit;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Properties;

using Client;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ScreenConnectSessionTypePreferencesView")]
	public class ScreenConnectSessionTypePreferencesView : BaseView
	{
		public ScreenConnectSessionTypePreferencesView (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// Called when the view is created from an archived interface rather than wrapped from an
		/// existing native handle.
		/// </summary>
		[Export("initWithCoder:")]
		public ScreenConnectSessionTypePreferencesView (NSCoder coder) : base (coder)
		{
		}
	}
}
