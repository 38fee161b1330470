namespace Daldevel.RemoteDesktopManager.Business
{
    public abstract partial class ConnectionTypeDescriptor
    {
        /// <summary>
        /// An internal type (folders, entries of other kinds, templates, tools) rather than a session the user creates.
        /// </summary>
        public virtual bool IsSystem
        {
            get
            {
                switch (ConnectionType)
                {
                    case ConnectionType.Group:
                    case ConnectionType.Credential:
                    case ConnectionType.CredentialEntry:
                    case ConnectionType.Contact:
                    case ConnectionType.Document:
                    case ConnectionType.DataEntry:
                    case ConnectionType.Template:
                    case ConnectionType.GroupTemplate:
                    case ConnectionType.RibbonTemplateGroup:
                    case ConnectionType.Root:
                    case ConnectionType.GroupRoot:
                    case ConnectionType.RDMRootGroup:
                    case ConnectionType.RDMUserGroup:
                    case ConnectionType.SessionTool:
                    case ConnectionType.SessionToolEmbedded:
                    case ConnectionType.ApplicationTool:
                    case ConnectionType.VPN:
                    case ConnectionType.Sync:
                    case ConnectionType.MetaConnection:
                    case ConnectionType.MetaInformation:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public virtual ConnectionCategory ConnectionCategory
        {
            get
            {
                switch (ConnectionType)
                {
                    case ConnectionType.HyperV:
                    case ConnectionType.VMware:
                    case ConnectionType.VMWareHorizonClient:
                        return ConnectionCategory.Virtual;
                    case ConnectionType.FTP:
                    case ConnectionType.FTPNative:
                    case ConnectionType.SFTP:
                    case ConnectionType.SCP:
                    case ConnectionType.TFTP:
                    case ConnectionType.S3:
                    case ConnectionType.GoogleDrive:
                    case ConnectionType.OneDrive:
                        return ConnectionCategory.Cloud;
                    case ConnectionType.InventoryReport:
                    case ConnectionType.CommandLine:
                    case ConnectionType.PowerShell:
                    case ConnectionType.PowerShellScript:
                    case ConnectionType.ExecuteSQL:
                    case ConnectionType.ActiveDirectory:
                    case ConnectionType.Splunk:
                    case ConnectionType.IDrac:
                    case ConnectionType.ILO:
                    case ConnectionType.IntelAMT:
                        return ConnectionCategory.Other;
                    default:
                        return ConnectionCategory.Application;
                }
            }
        }
    }
}
