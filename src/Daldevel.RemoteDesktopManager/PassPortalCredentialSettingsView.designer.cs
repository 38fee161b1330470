namespace Daldevel.RemoteDesktopManager
{
    using Foundation;
    using System.CodeDom.Compiler;
    
    
    partial class PassPortalCredentialSettingsView
    {
    }
}
