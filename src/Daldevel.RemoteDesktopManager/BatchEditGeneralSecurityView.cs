/*
 * Cocoa-registered view with only the native-handle and coder constructors, so it can be created
 * from a nib; all behavior comes from BaseView.
 */
using System;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;
using Client;
using Daldevel.RemoteDesktopManager.Services;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditGeneralSecurityView")]
	public class BatchEditGeneralSecurityView : BaseView
	{
		public BatchEditGeneralSecurityView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditGeneralSecurityView(NSCoder coder) : base(coder)
		{
		}
	}
}
