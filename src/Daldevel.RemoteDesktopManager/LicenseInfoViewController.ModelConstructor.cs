using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public partial class LicenseInfoViewController
    {
        /// <summary>
        /// Edits <paramref name="model"/> (a new licence when <paramref name="newLicense"/>), opened on the tab
        /// <paramref name="tabIndex"/> (0 general, 1 users).
        /// </summary>
        public LicenseInfoViewController(Client.Scaffolds.DataSourceLicenseModel model, ISecurityManager securityManager, bool newLicense = false, int tabIndex = 0)
            : base("LicenseInfoViewController", NSBundle.MainBundle)
        {
            this.Model = model;
            this.securityManager = securityManager;
            this.newLicense = newLicense;
            this.tabIndex = tabIndex;
        }
    }
}
