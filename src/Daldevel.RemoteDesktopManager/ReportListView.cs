/*
 * Native-registered view that only passes its handle and coder constructors on to Client.BaseView.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("ReportListView")]
	public class ReportListView : Client.BaseView
	{
		public ReportListView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public ReportListView (NSCoder coder) : base (coder)
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
