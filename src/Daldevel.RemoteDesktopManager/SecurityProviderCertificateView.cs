/*
 * An AppKit view registered by name with the Objective-C runtime;
 * SecurityProviderCertificateViewController casts its view to this type, and this class only
 * supplies the handle and coder constructors.
 */
using System;
using Foundation;
using AppKit;
using Client;
using Core.Graphics;
using System.Security.Cryptography.X509Certificates;
using CoreGraphics;
using Daldevel.NativeHelper;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecurityProviderCertificateView")]
	public class SecurityProviderCertificateView : BaseView
	{

		public SecurityProviderCertificateView(IntPtr handle) : base(handle)
		{ }

		[Export("initWithCoder:")]
		public SecurityProviderCertificateView(NSCoder coder) : base(coder)
		{ }


		void ReleaseDesignerOutlets()
		{ }

	}
}
