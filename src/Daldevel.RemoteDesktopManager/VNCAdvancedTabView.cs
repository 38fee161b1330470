/*
 * Registers a BaseView subclass with Objective-C, exposing only the handle and coder constructors
 * that native creation and unarchiving use.
 */
using System;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("VNCAdvancedTabView")]
	public class VNCAdvancedTabView : BaseView
	{
		public VNCAdvancedTabView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public VNCAdvancedTabView(NSCoder coder) : base(coder)
		{
		}
	}
}
