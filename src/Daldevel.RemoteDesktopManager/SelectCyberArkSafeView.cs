/*
 * Registers this view under an Objective-C class name so AppKit can create it from a handle or an
 * archive.
 */
using System;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectCyberArkSafeView")]
	public class SelectCyberArkSafeView : BaseView
	{
		public SelectCyberArkSafeView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public SelectCyberArkSafeView (NSCoder coder) : base (coder)
		{
		}
	}
}
