using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
    [GeneratedCode ("iOS Designer", "1.0")]
    partial class RoyalTSImportPasswordViewController
    {
        [Outlet]
        Client.HeaderView hvHeaderView { get; set; }
        
        void ReleaseDesignerOutlets()
        {
            if (hvHeaderView != null) {
                hvHeaderView.Dispose ();
                hvHeaderView = null;
            }
        }
    }
}
