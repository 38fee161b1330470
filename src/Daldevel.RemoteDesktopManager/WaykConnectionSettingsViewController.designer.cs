using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
    [GeneratedCode ("iOS Designer", "1.0")]
    partial class WaykConnectionSettingsViewController
    {
        [Outlet]
        AppKit.NSPopUpButton cbType { get; set; }
        
        [Outlet]
        AppKit.NSPopUpButton cbWaykDenSource { get; set; }
        
        [Outlet]
        Client.Controls.PortSelectorView psWaykPort { get; set; }
        
        [Outlet]
        Client.Controls.RDMPasswordView pvWaykPassword { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (cbType != null)
            {
                cbType.Dispose();
                cbType = null;
            }
            
            if (cbWaykDenSource != null)
            {
                cbWaykDenSource.Dispose();
                cbWaykDenSource = null;
            }

            if (psWaykPort != null)
            {
                psWaykPort.Dispose();
                psWaykPort = null;
            }

            if (pvWaykPassword != null)
            {
                pvWaykPassword.Dispose();
                pvWaykPassword = null;
            }
        }
    }
}
