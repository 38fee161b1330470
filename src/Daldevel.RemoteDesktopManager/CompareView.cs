/*
 * View with only the native-handle and coder constructors; ReleaseDesignerOutlets is empty because
 * it declares no outlets.
 */
using System;
using System.CodeDom.Compiler;
using Foundation;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("CompareView")]
	public partial class CompareView : Client.BaseView
	{
		public CompareView (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public CompareView(NSCoder coder) : base(coder)
		{
		}
		
		void ReleaseDesignerOutlets()
		{
		}
	}
}
