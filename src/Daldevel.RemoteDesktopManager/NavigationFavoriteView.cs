/*
 * Registers NavigationFavoriteView with the Objective-C runtime and forwards its handle and coder
 * constructors unchanged to Client.BaseView.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager
{
	[Register("NavigationFavoriteView")]
	public class NavigationFavoriteView : Client.BaseView
	{
		public NavigationFavoriteView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NavigationFavoriteView(NSCoder coder) : base(coder)
		{
		}

		void ReleaseDesignerOutlets()
		{
		}
	}
}
