/*
 * Repository info view class whose two constructors only pass the native handle or coder to
 * BaseView.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class RepositoryInfoView : Client.BaseView
	{
		public RepositoryInfoView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public RepositoryInfoView (NSCoder coder) : base (coder)
		{
		}
	}
}
