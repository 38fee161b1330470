/*
 * Cocoa view registered under its Objective-C class name, providing native-handle and nib-decoding
 * constructors over BaseView.
 */
using System;
using Foundation;
using AppKit;
using Client;

namespace Daldevel.RemoteDesktopManager {
	[Register ("SecurityManagementRolesTabView")]
	public class SecurityManagementRolesTabView : BaseView {
		public SecurityManagementRolesTabView (IntPtr handle) : base (handle) {}

		[Export ("initWithCoder:")]
		public SecurityManagementRolesTabView (NSCoder coder) : base (coder) {}

		void ReleaseDesignerOutlets () {}
	}
}
