/*
 * Registers UserLoginPasswordOnlyView, a BaseView subclass, with the Objective-C runtime,
 * providing just the handle and coder constructors.
 */
using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager;

[Register("UserLoginPasswordOnlyView")]
public partial class UserLoginPasswordOnlyView : BaseView
{
    public UserLoginPasswordOnlyView(nint handle) : base(handle)
    {
    }

    [Export("initWithCoder:")]
    public UserLoginPasswordOnlyView(NSCoder coder) : base(coder)
    {
    }
    
}
