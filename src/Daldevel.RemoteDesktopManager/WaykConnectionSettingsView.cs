/*
 * Registers the WaykConnectionSettingsView BaseView subclass with the Objective-C runtime, adding
 * only its handle and coder constructors.
 */
using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager;

[Register("WaykConnectionSettingsView")]
public partial class WaykConnectionSettingsView : BaseView
{
    public WaykConnectionSettingsView(nint handle) : base(handle)
    {
    }

    [Export("initWithCoder:")]
    public WaykConnectionSettingsView(NSCoder coder) : base(coder)
    {
    }

}
