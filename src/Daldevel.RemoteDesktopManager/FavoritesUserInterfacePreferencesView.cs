/*
 * Registers a view class with the Objective-C runtime; both constructors only pass their argument
 * on to the base view.
 */
using System;
using AppKit;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("FavoritesUserInterfacePreferencesView")]
	public class FavoritesUserInterfacePreferencesView : BaseView
	{
		
		public FavoritesUserInterfacePreferencesView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public FavoritesUserInterfacePreferencesView(NSCoder coder) : base(coder)
		{
		}
	}
}
