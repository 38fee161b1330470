/*
 * Native-backed view for the application-start general preferences page; both constructors only
 * forward a native handle or an unarchiving coder to BaseView.
 */
using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("ApplicationStartGeneralPreferencesView")]
	public class ApplicationStartGeneralPreferencesView : BaseView
	{
		public ApplicationStartGeneralPreferencesView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public ApplicationStartGeneralPreferencesView (NSCoder coder) : base(coder)
		{
		}

	}
}
