/*
 * Holds a password as a key-value observable property. Once its nib has loaded, it fills the
 * header view with an image and a title and wires up the hosting dialog's OK button. The button's
 * Enabled state is bound to this controller's password key through an
 * IsNotNullNorEmptyTransformer, so each change announced by the setter's notifications
 * re-evaluates whether the button is enabled.
 */
using System;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager;

[Register("RoyalTSImportPasswordViewController")]
public partial class RoyalTSImportPasswordViewController : BaseViewController
{
    private string _password;

    [Export("password")]
    public string Password
    {
        get => _password;
        // WillChangeValue and DidChangeValue bracket the assignment so that the OK button binding
        // on the password key sees each new value.
        private set
        {
            WillChangeValue("password");
            _password = value;
            DidChangeValue("password");
        }
    }

    public RoyalTSImportPasswordViewController(nint handle) : base(handle)
    {
    }

    [Export("initWithCoder:")]
    public RoyalTSImportPasswordViewController(NSCoder coder) : base(coder)
    {
    }

    public RoyalTSImportPasswordViewController() : base(nameof(RoyalTSImportPasswordViewController), NSBundle.MainBundle)
    {
    }

    public new RoyalTSImportPasswordView View => (RoyalTSImportPasswordView)base.View;

    public override void AwakeFromNib()
    {
        base.AwakeFromNib();
        hvHeaderView!.Image = ImageResources.RibbonRoyalTSLarge;
        hvHeaderView.Title = UIResources.FrmRoyalTSImportPassword_WizardTitle;
        if (DialogHost != null)
        {
            DialogHost!.OKButton!.Title = UIResources.butOpen;
            DialogHost!.OKButton!.Bind(@"Enabled".ToNSString(), this, @"password", NSDictionary.FromObjectAndKey(new IsNotNullNorEmptyTransformer(), AppkitConstants.NSValueTransformerBindingOption));
        }
    }
}
