/*
 * Registers a BaseView subclass for native code; it adds no behavior beyond its base.
 */
using Client;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("GoogleDriveConnectionSettingsView")]
	public class GoogleDriveConnectionSettingsView : BaseView
	{
		public GoogleDriveConnectionSettingsView (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// Runs when the view is decoded from an archived interface file through NSCoding.
		/// </summary>
		[Export ("initWithCoder:")]
		public GoogleDriveConnectionSettingsView (NSCoder coder) : base (coder)
		{
		}
	}
}
