using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public partial class ConnectionListViewController
    {
        public void ExpandAll()
        {
            if (ovItems != null)
            {
                ovItems.ExpandAll();
            }
        }

        public void CollapseAll()
        {
            if (ovItems != null)
            {
                ovItems.CollapseAll();
            }
        }
    }
}
