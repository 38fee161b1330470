using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DashboardMacroScriptView")]
    partial class DashboardMacroScriptView
    {
        void ReleaseDesignerOutlets()
        {
        }
    }
}
