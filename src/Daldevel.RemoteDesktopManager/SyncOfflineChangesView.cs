/*
 * View with only the native-handle and coder constructors. ReleaseDesignerOutlets is empty because
 * the class declares no outlets.
 */
using System;
using System.CodeDom.Compiler;
using Foundation;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SyncOfflineChangesView")]
	public partial class SyncOfflineChangesView : Client.BaseView
	{
		public SyncOfflineChangesView (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public SyncOfflineChangesView(NSCoder coder) : base(coder)
		{
		}
		
		void ReleaseDesignerOutlets()
		{
		}
	}
}
