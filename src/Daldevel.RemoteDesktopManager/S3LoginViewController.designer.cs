using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
    [Register("S3LoginViewController")]
    [GeneratedCode("iOS Designer", "1.0")]
    partial class S3LoginViewController
    {
        [Outlet]
        AppKit.NSImageView imgLogin { get; set; }

        [Outlet]
        AppKit.NSTextField txtEmail { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (txtEmail != null)
            {
                txtEmail.Dispose();
                txtEmail = null;
            }

            if (imgLogin != null)
            {
                imgLogin.Dispose();
                imgLogin = null;
            }
        }
    }
}
