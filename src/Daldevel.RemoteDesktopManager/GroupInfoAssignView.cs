/*
 * Native-registered view class that forwards its handle and coder constructors to Client.BaseView
 * without adding behavior.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("GroupInfoAssignView")]
	public class GroupInfoAssignView : Client.BaseView
	{
		public GroupInfoAssignView(IntPtr handle) : base(handle)
		{
		}

		[Export ("initWithCoder:")]
		public GroupInfoAssignView (NSCoder coder) : base (coder)
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
