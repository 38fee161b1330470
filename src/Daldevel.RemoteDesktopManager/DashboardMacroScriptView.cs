/*
 * Gives a macro-script dashboard view, built on RDMBaseView, its native-handle and nib-archive
 * constructors.
 */
using System;
using Foundation;
using AppKit;
using Client.Controls;

namespace Daldevel.RemoteDesktopManager;

public partial class DashboardMacroScriptView : RDMBaseView
{
	public DashboardMacroScriptView(IntPtr handle) : base(handle)
	{
	}

    [Export("initWithCoder:")]
    public DashboardMacroScriptView(NSCoder coder) : base(coder)
    {
    }
}
