/*
 * Registers a BaseView subclass with the Objective-C runtime, adding only the constructors that
 * native code calls to create instances.
 */
using Client;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("EmbeddedNativeTftpView")]
	public class EmbeddedNativeTftpView : BaseView
	{
		public EmbeddedNativeTftpView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public EmbeddedNativeTftpView (NSCoder coder) : base (coder)
		{
		}
	}
}
