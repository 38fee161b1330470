/*
 * Declares a view registered with the Objective-C runtime under its own name. It has the two
 * constructors needed to create it from a native handle or unarchive it from a nib, and no outlets
 * to release.
 */
using System;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business.Options;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("CustomVariablesGeneralPreferencesView")]
	public class CustomVariablesGeneralPreferencesView : BaseView
	{
	    public CustomVariablesGeneralPreferencesView(IntPtr handle) : base(handle)
	    {
	    }

	    [Export("initWithCoder:")]
	    public CustomVariablesGeneralPreferencesView(NSCoder coder) : base(coder)
	    {
	    }

	    void ReleaseDesignerOutlets()
	    {
	    }
    }
}
