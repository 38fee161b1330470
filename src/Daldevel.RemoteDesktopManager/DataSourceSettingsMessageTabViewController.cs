/*
 * Controller for the message tab that empties the settings model's system message when the clear
 * action fires from the nib.
 */
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsMessageTabViewController")]
    public class DataSourceSettingsMessageTabViewController : BaseDataSourceSettingsViewController
    {
        public DataSourceSettingsMessageTabViewController(System.IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsMessageTabViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib named after this class from the main bundle.
        /// </summary>
        public DataSourceSettingsMessageTabViewController() : base(nameof(DataSourceSettingsMessageTabViewController), NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// The nib connects the clear control to this selector; the message becomes an empty
        /// string, not null.
        /// </summary>
        [Action("butClearClick:")]
        void butClear(NSObject sender)
        {
            DataSourceSettingsModel.SystemMessage = string.Empty;
        }

        /// <summary>
        /// The cast throws if the nib's root view is of another class.
        /// </summary>
        public new DataSourceSettingsMessageTabView View => (DataSourceSettingsMessageTabView)base.View;
    }
}
