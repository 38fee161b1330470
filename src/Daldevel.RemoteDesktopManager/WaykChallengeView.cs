/*
 * Registers WaykChallengeView as a non-partial BaseView subclass, with only the handle and coder
 * constructors.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager;

[Register("WaykChallengeView")]
public class WaykChallengeView : BaseView
{
    public WaykChallengeView(nint handle) : base(handle)
    {
    }

    [Export("initWithCoder:")]
    public WaykChallengeView(NSCoder coder) : base(coder)
    {
    }
    
}
