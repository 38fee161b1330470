/*
 * Cocoa view registered under its Objective-C class name, supplying the native-handle and
 * nib-decoding constructors, and adding nothing else to BaseView.
 */
using System;
using Foundation;
using AppKit;
using Client;
using Client.Scaffolds;

namespace Daldevel.RemoteDesktopManager {
	[Register ("SecurityManagementGroupsTabView")]
	public class SecurityManagementGroupsTabView : BaseView {
		public SecurityManagementGroupsTabView (IntPtr handle) : base (handle) {}

		[Export ("initWithCoder:")]
		public SecurityManagementGroupsTabView (NSCoder coder) : base (coder) {}

		void ReleaseDesignerOutlets () {}
	}
}
