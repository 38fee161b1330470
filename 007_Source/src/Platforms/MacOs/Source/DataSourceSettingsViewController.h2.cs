// DataSourceSettingsViewController made from its nib, as the data source menu opens it.
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public partial class DataSourceSettingsViewController
    {
        public DataSourceSettingsViewController()
            : base("DataSourceSettingsViewController", NSBundle.MainBundle)
        {
        }
    }
}
