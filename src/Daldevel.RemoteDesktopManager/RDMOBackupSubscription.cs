/*
 * Backs a Cocoa settings page for an online backup subscription. It exposes key-value observed
 * properties that the nib can bind to: the backup name, two status images, the login state and the
 * user name. Its button actions log in, log out, create an account, or pick a backup data source
 * through a sheet. Nib loading, logout and a successful login all refresh through
 * UpdateConfigurationUI, which reloads the stored backup name and recomputes the indicators. On
 * OK, the chosen name is written to the current data source, a connection type is filled in if it
 * is unset, and options are saved.
 */
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    #region RDMOBackupSubscriptionView

    [Register("RDMOBackupSubscriptionView")]
    public partial class RDMOBackupSubscriptionView : BaseView
    {
        #region Constructor

        public RDMOBackupSubscriptionView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public RDMOBackupSubscriptionView(NSCoder coder) : base(coder)
        {
        }

        #endregion
    }

    #endregion


    #region RDMOBackupSubscriptionViewController

    [Register("RDMOBackupSubscriptionViewController")]
    public partial class RDMOBackupSubscriptionViewController : BaseViewController
    {

        /// <summary>
        /// Both status icons are loaded once and reused for the connection indicator and the
        /// backup-name indicator.
        /// </summary>
        readonly NSImage _statusFail = (NSImage)Resources.StatusFailSmall;
        readonly NSImage _statusSuccess = (NSImage)Resources.StatusSuccessSmall;

        NSImage _backupNamePresentImage;
        NSImage _connectedImage;

        string _backupName = string.Empty;
        string _loggedUserName = string.Empty;

        #region Constructor

        public RDMOBackupSubscriptionViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public RDMOBackupSubscriptionViewController(NSCoder coder) : base(coder)
        {
        }

        public RDMOBackupSubscriptionViewController() : base(nameof(RDMOBackupSubscriptionViewController), NSBundle.MainBundle)
        {
        }
        #endregion


        #region View

        public new RDMOBackupSubscriptionView View => (RDMOBackupSubscriptionView)base.View;

        #endregion



        [Export("backupName")]
        string BackupName
        {
            get => _backupName;
            // UpdateUI runs between the change notifications, so the name-present image always
            // follows the new name.
            set
            {
                WillChangeValue("backupName");
                _backupName = value;
                UpdateUI();
                DidChangeValue("backupName");
            }
        }

        [Export("backupNamePresentImage")]
        NSImage BackupNamePresentImage
        {
            get => _backupNamePresentImage;
            set
            {
                WillChangeValue("backupNamePresentImage");
                _backupNamePresentImage = value;
                DidChangeValue("backupNamePresentImage");
            }
        }

        [Export("connectedImage")]
        NSImage ConnectedImage
        {
            get => _connectedImage;
            set
            {
                WillChangeValue("connectedImage");
                _connectedImage = value;
                DidChangeValue("connectedImage");
            }
        }

        /// <summary>
        /// This is read straight from RDMOManager with no backing field, so bindings are only told
        /// of changes when UpdateUI raises the notifications by hand.
        /// </summary>
        [Export("isLogged")]
        bool IsLogged => RDMOManager.IsLogged;

        [Export("loggedUserName")]
        string LoggedUserName
        {
            get => _loggedUserName;
            set
            {
                WillChangeValue("loggedUserName");
                _loggedUserName = value;
                DidChangeValue("loggedUserName");
            }
        }

        #region Actions

        [Action("butCreateAFreeAccountClick:")]
        private void CreateAFreeAccountClick(NSObject sender)
        {
            ActionManager.CreateRDMOAccount();
        }

        [Action("butLogInClick:")]
        private void ButLogInClick(NSObject sender)
        {
            try
            {
                // A false result leaves the page as it was; any exception is logged at debug level
                // and swallowed, so the click never throws.
                if (!ActionManager.RDMOLogin())
                {
                    return;
                }

                UpdateConfigurationUI();
            }
            catch (Exception exception)
            {
                LogManager.LogDebug(exception);
            }
        }

        [Action("butLogOffClick:")]
        private void ButLogOffClick(NSObject sender)
        {
            ActionManager.RDMOLogout();
            UpdateConfigurationUI();
        }

        [Action("butSelectBackupNameClick:")]
        private void SelectBackupNameClick(NSObject sender)
        {
            var dataSourceController = new RDMOSelectBackupDataSourceViewController();
            // The sources are loaded before the sheet runs so its list is filled. Only an OK
            // result assigns BackupName, which also refreshes the indicators through its setter.
            dataSourceController.LoadDataSources();

            if (DialogHelper.RunSheetForController(dataSourceController) == System.Windows.Forms.DialogResult.OK)
            {
                BackupName = dataSourceController.SelectedDataSource;
            }
        }

        #endregion


        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            UpdateConfigurationUI();
        }
        #region Methods

        public override bool OnBeforeOKClick()
        {
            // If base validation rejects the page, nothing is written or saved.
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            ConnectionManager.DataSource.OnlineBackupDataSourceName = BackupName;

            if (!string.IsNullOrEmpty(ConnectionManager.DataSource.OnlineBackupDataSourceName))
            {
                // The connection type is set only when a name exists and the type still equals the
                // enum default. If the type is still default and a name was chosen, it takes the
                // online descriptor's type; an explicit type is left untouched.
                if (ConnectionManager.DataSource.BackupConnectionType == default(BackupConnectionType))
                {
                    ConnectionManager.DataSource.BackupConnectionType = BackupManager.OnlineBackupDescriptor.BackupConnectionType;
                }
            }
            // Options are saved even when the name is empty, so clearing the selection is
            // persisted as well.
            OptionManager.SaveOptions();

            return true;
        }

        void UpdateConfigurationUI()
        {
            // Assigning through the property, not the field, fires the notifications and an
            // UpdateUI pass before the explicit one below.
            BackupName = ConnectionManager.DataSource.OnlineBackupDataSourceName;
            UpdateUI();
        }

        void UpdateUI()
        {
            // The paired calls make bound controls re-read IsLogged from RDMOManager.
            WillChangeValue("isLogged");
            DidChangeValue("isLogged");

            if (RDMOManager.IsLogged)
            {
                ConnectedImage = _statusSuccess;
            }
            else
            {
                ConnectedImage = _statusFail;
            }


            if (!string.IsNullOrEmpty(BackupName))
            {
                BackupNamePresentImage = _statusSuccess;
            }
            else
            {
                BackupNamePresentImage = _statusFail;
            }

            // The user name changes only while logged in, so after logoff it keeps the last value.
            if (RDMOManager.IsLogged)
            {
                LoggedUserName = RDMOManager.LoggedUserName;
            }
        }
        #endregion
    }

    #endregion


    [Register("RDMOBackupHistoryView")]
    public partial class RDMOBackupHistoryView : BaseView
    {
        /// <summary>
        /// The history view adds nothing beyond the native handle and coder constructors.
        /// </summary>
        public RDMOBackupHistoryView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public RDMOBackupHistoryView(NSCoder coder) : base(coder)
        {
        }
    }
}
