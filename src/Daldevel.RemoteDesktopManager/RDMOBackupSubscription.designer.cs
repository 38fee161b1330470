namespace Daldevel.RemoteDesktopManager
{
    partial class RDMOBackupSubscriptionView
    {
        void ReleaseDesignerOutlets()
        {
        }
    }

    partial class RDMOBackupSubscriptionViewController
    {
        void ReleaseDesignerOutlets()
        {
        }
    }

    partial class RDMOBackupHistoryView
    {
        void ReleaseDesignerOutlets()
        {
        }
    }
}
