/*
 * Declares a native view, registered with the Objective-C runtime under its class name, that adds
 * nothing to BaseView beyond its two construction paths.
 */
#region Using Directives

using System;
using AppKit;
using Client;
using Foundation;
#endregion

namespace Daldevel.RemoteDesktopManager
{
	[Register("FtpApplicationConnectionSettingsView")]
	public class FtpApplicationConnectionSettingsView : BaseView
	{
		#region Constructors

		public FtpApplicationConnectionSettingsView(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Used when the view is unarchived, as from a nib or storyboard.
		/// </summary>
		[Export("initWithCoder:")]
		public FtpApplicationConnectionSettingsView(NSCoder coder) : base(coder)
		{
		}

		#endregion

		void ReleaseDesignerOutlets()
		{
		}
	}
}
