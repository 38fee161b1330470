/*
 * Controller for the password-policy tab, adding only construction paths and a typed view on top
 * of the shared settings controller base.
 */
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsPasswordPolicyTabViewController")]
    public class DataSourceSettingsPasswordPolicyTabViewController : BaseDataSourceSettingsViewController
    {
        public DataSourceSettingsPasswordPolicyTabViewController(System.IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsPasswordPolicyTabViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib whose name matches this class from the main bundle.
        /// </summary>
        public DataSourceSettingsPasswordPolicyTabViewController() : base(nameof(DataSourceSettingsPasswordPolicyTabViewController), NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// The cast throws if the nib's root view is of another class.
        /// </summary>
        public new DataSourceSettingsPasswordPolicyTabView View => (DataSourceSettingsPasswordPolicyTabView)base.View;
    }
}
