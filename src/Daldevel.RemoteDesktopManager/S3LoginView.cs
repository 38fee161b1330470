/*
 * Registers the S3LoginView BaseView subclass with the Objective-C runtime, with only its handle
 * and coder constructors.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager;

[Register("S3LoginView")]
public partial class S3LoginView : BaseView
{
    public S3LoginView(nint handle) : base(handle)
    {

    }

    [Export("initWithCoder:")]
    public S3LoginView(NSCoder coder) : base(coder)
    {
    }
}
