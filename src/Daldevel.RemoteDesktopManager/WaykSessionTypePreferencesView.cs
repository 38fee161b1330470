/*
 * Registers the Wayk session preferences root view; its content is added in code by
 * WaykSessionTypePreferencesViewController rather than declared here.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("WaykSessionTypePreferencesView")]
	public class WaykSessionTypePreferencesView : BaseView
	{
		public WaykSessionTypePreferencesView (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public WaykSessionTypePreferencesView(NSCoder coder) : base(coder)
		{ }
	}
}
