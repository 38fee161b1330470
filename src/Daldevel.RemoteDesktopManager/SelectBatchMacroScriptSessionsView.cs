/*
 * Managed counterpart of a native view, registered under its class name so it can be wrapped from
 * a handle or unarchived.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SelectBatchMacroScriptSessionsView")]
	public class SelectBatchMacroScriptSessionsView : Client.BaseView
	{

		public SelectBatchMacroScriptSessionsView (IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectBatchMacroScriptSessionsView (NSCoder coder) : base(coder)
		{
		}

	    private void dispose()
	    {
	        
	    }
	}
}
