/*
 * Exposes a key-value observable password that starts as an empty string, and when the nib loads
 * gives keyboard focus to the secure password field.
 */
using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager;

[Register("UserLoginPasswordOnlyViewController")]
public partial class UserLoginPasswordOnlyViewController : BaseViewController
{
    private string _password = string.Empty;

    [Export("password")]
    public string Password
    {
        get => _password;
        // The change notifications bracket the assignment so that bound observers of the password
        // key pick up each new value.
        set
        {
            WillChangeValue("password");
            _password = value;
            DidChangeValue("password");
        }
    }

    public UserLoginPasswordOnlyViewController(nint handle) : base(handle)
    {
    }

    [Export("initWithCoder:")]
    public UserLoginPasswordOnlyViewController(NSCoder coder) : base(coder)
    {
    }

    public UserLoginPasswordOnlyViewController() : base(nameof(UserLoginPasswordOnlyViewController), NSBundle.MainBundle)
    {
    }

    public new UserLoginPasswordOnlyView View => (UserLoginPasswordOnlyView)base.View;

    public override void AwakeFromNib()
    {
        base.AwakeFromNib();
        
        // Making the field first responder lets the user type the password at once without
        // clicking into it first.
        var fb = txtPassword!.BecomeFirstResponder();
    }
}
