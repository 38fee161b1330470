/*
 * Managed counterpart of a native view, registered under its class name so it can be created
 * natively or unarchived through initWithCoder.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("DiagnoseSQLiteOfflineCacheView")]
	public class DiagnoseSQLiteOfflineCacheView : Client.BaseView
	{

		public DiagnoseSQLiteOfflineCacheView (IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DiagnoseSQLiteOfflineCacheView (NSCoder coder) : base(coder)
		{
		}
	    private void dispose()
	    {
	        
	    }
    }
}
