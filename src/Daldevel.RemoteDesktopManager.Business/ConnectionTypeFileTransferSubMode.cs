namespace Daldevel.RemoteDesktopManager.Business
{
    public enum ConnectionTypeFileTransferSubMode
    {
        FTP,
        SFTP,
        SCP,
    }
}
