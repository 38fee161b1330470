/*
 * Registers a view class for license information that only forwards both native construction paths
 * to BaseView.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("LicenseInfoView")]
	public class LicenseInfoView : BaseView
	{
		public LicenseInfoView (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public LicenseInfoView(NSCoder coder) : base(coder)
		{ }
	}
}
