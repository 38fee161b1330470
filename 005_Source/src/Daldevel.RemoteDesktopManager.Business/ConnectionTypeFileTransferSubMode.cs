// The protocols of a file-transfer entry (its SubMode).
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum ConnectionTypeFileTransferSubMode
    {
        FTP,
        SFTP,
        SCP,
    }
}
