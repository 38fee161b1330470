using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("FeatureNotSupportedViewController")]
	public class FeatureNotSupportedViewController : NSViewController
	{
		public FeatureNotSupportedViewController(IntPtr handle) : base(handle)
		{
		}

		public FeatureNotSupportedViewController()
		{
		}

		public override void LoadView()
		{
			var label = NSTextField.CreateLabel(UIResources.lblFeatureNotSupported);
			var view = new NSView(new CoreGraphics.CGRect(0, 0, 400, 60));
			view.AddSubview(label);
			View = view;
		}
	}
}
