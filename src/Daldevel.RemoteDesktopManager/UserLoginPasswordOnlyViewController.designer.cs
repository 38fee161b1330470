using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
    [GeneratedCode ("iOS Designer", "1.0")]
    partial class UserLoginPasswordOnlyViewController
    {
        [Outlet]
        AppKit.NSSecureTextField txtPassword { get; set; }
        
        void ReleaseDesignerOutlets()
        {
            if (txtPassword != null) {
                txtPassword.Dispose ();
                txtPassword = null;
            }
        }
    }
}
