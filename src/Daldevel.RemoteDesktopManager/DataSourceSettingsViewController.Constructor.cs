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
