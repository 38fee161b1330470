/*
 * Holds a friendly name and a friendly text as key-value observable strings that start empty, with
 * no outlets or load-time logic of its own.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager;

[Register("WaykChallengeViewController")]
public class WaykChallengeViewController : BaseViewController
{
    private string _friendlyName = string.Empty;
    private string _friendlyText = string.Empty;

    [Export("friendlyName")]
    public string FriendlyName
    {
        get => _friendlyName;
        // WillChangeValue and DidChangeValue around the store let bindings on the friendlyName key
        // refresh; a null value is stored as it is.
        set
        {
            WillChangeValue("friendlyName");
            _friendlyName = value;
            DidChangeValue("friendlyName");
        }
    }

    [Export("friendlyText")]
    public string FriendlyText
    {
        get => _friendlyText;
        set
        {
            WillChangeValue("friendlyText");
            _friendlyText = value;
            DidChangeValue("friendlyText");
        }
    }

    public WaykChallengeViewController(nint handle) : base(handle)
    {
    }

    [Export("initWithCoder:")]
    public WaykChallengeViewController(NSCoder coder) : base(coder)
    {
    }

    public WaykChallengeViewController() : base(nameof(WaykChallengeViewController), NSBundle.MainBundle)
    {
    }

    /// <summary>
    /// Assigns through the FriendlyName setter rather than the field so that the change
    /// notifications fire; FriendlyText stays empty until it is set.
    /// </summary>
    public WaykChallengeViewController(string friendlyName) : base(nameof(WaykChallengeViewController), NSBundle.MainBundle)
    {
        FriendlyName = friendlyName;
    }

    public new WaykChallengeView View => (WaykChallengeView)base.View;
}
