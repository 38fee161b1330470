/*
 * Defines the Objective-C–registered view class used as the cloud preferences pane's root view.
 */
using System;
using AppKit;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CloudGeneralPreferencesView")]
	public class CloudGeneralPreferencesView : BaseView
	{
		public CloudGeneralPreferencesView(IntPtr handle) : base(handle) { }

		[Export("initWithCoder:")]
		public CloudGeneralPreferencesView(NSCoder coder) : base(coder) { }
						
	}
}
