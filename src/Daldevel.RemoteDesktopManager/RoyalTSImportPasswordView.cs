/*
 * Registers a BaseView subclass with the Objective-C runtime as RoyalTSImportPasswordView, adding
 * only the handle and coder constructors.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager;

[Register("RoyalTSImportPasswordView")]
public partial class RoyalTSImportPasswordView : BaseView
{
    public RoyalTSImportPasswordView(nint handle) : base(handle)
    {

    }

    [Export("initWithCoder:")]
    public RoyalTSImportPasswordView(NSCoder coder) : base(coder)
    {
    }
}
