/*
 * Registers the WaykChallengeQuestionView BaseView subclass with the Objective-C runtime; only the
 * handle and coder constructors are defined.
 */
using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager;

[Register("WaykChallengeQuestionView")]
public partial class WaykChallengeQuestionView : BaseView
{
    public WaykChallengeQuestionView(nint handle) : base(handle)
    {
    }

    [Export("initWithCoder:")]
    public WaykChallengeQuestionView(NSCoder coder) : base(coder)
    {
    }

}
