/*
 * Shows a table of password-manager accounts, as DashlaneAccountModel rows in an array controller,
 * and lets the user pick one for the hosting dialog. AwakeFromNib sets up a refresh button and a
 * double-click handler, ties the host's OK button to the table selection, and then does a full
 * load. LoadAccounts either fetches the account list with the stored username, password and uki
 * and caches it, or only re-filters the cached list. Setting Filter takes the re-filter path.
 * SelectedAccount then gives the account behind the first selected row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectDashlaneEntryViewController")]
    public class SelectDashlaneEntryViewController : BaseViewController
    {
        #region Constructors

        public SelectDashlaneEntryViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SelectDashlaneEntryViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the "SelectDashlaneEntryView" nib. The uki may be null or empty; LoadAccounts then
        /// reads it from settings and keeps it.
        /// </summary>
        public SelectDashlaneEntryViewController(string username, string password, string uki) : base("SelectDashlaneEntryView", NSBundle.MainBundle)
        {
            this.username = username;
            this.password = password;
            this.uki = uki;
        }

        #endregion

        #region Fields

        private readonly string password;
        private readonly string username;
        private string filter;
        private string uki;

        /// <summary>
        /// Holds the unfiltered result of the last fetch, so Filter can rebuild the table from it
        /// without fetching again.
        /// </summary>
        private readonly List<DashlaneAccount> accounts = new List<DashlaneAccount>();

        #endregion

        #region Controls

        #region Properties

        #region Outlets

        [Outlet]
        private NSArrayController acAccounts { get; set; }

        [Outlet]
        private NSTableView tvAccounts { get; set; }

        #endregion

        #endregion

        #region Fields
        private readonly NSButton refreshButton = new NSButton();
        /// <summary>
        /// Hands the refresh button to the dialog host to show next to its own buttons.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls => new[] { refreshButton };

        #endregion

        #endregion

        #region Properties

        [Export("filter")]
        public string Filter
        {
            get { return filter; }
            set
            {
                // The change notices for "filter" wrap the re-filter, so the table is already
                // rebuilt when bound observers see the new value.
                WillChangeValue("filter");
                filter = value;
                LoadAccounts(true);
                DidChangeValue("filter");
            }
        }

        public DashlaneAccount SelectedAccount
        {
            get 
            {
                // Returns null when the outlet is missing, nothing is selected, or the first
                // selected object is not a DashlaneAccountModel.
                if (this.acAccounts == null || this.acAccounts.SelectedObjects == null || this.acAccounts.SelectedObjects.Length < 1)
                    return null;

                var drap = this.acAccounts.SelectedObjects[0] as DashlaneAccountModel;

                return drap != null ? drap.DashlaneAccount : null;
            }
        }

        public new SelectDashlaneEntryView View
        {
            get
            {
                return (SelectDashlaneEntryView)base.View;
            }
        }

        #endregion

        #region Methods

        #region Public

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();


            this.refreshButton.Title = UIResources.butRefresh;
            this.refreshButton.BezelStyle = NSBezelStyle.Rounded;
            this.refreshButton.Bordered = true;
            this.refreshButton.Font = NSFont.SystemFontOfSize(13);
            this.refreshButton.SetButtonType(NSButtonType.MomentaryPushIn);

            this.refreshButton.Activated += OnRefreshButtonActivated;
            this.tvAccounts.DoubleClick += OnAccountsDoubleClick;
            
            if (this.DialogHost != null)
            {
                // The OK button's enabled state follows the array controller's selectionIndex,
                // passed through HasSelectionTransformer.
                this.DialogHost.OKButton.Bind("isEnabled", this.acAccounts, "selectionIndex", NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));
            }

            // The first load fetches the full list, not only a filter pass.
            this.LoadAccounts();
        }

        #endregion

        #region Private

        private void LoadAccounts(bool filterOnly = false)
        {
            // With either credential empty, an error is shown and the method returns before the
            // table is cleared, so the rows already shown stay.
            if (string.IsNullOrEmpty(this.username) || string.IsNullOrEmpty(this.password))
            {
                Kernel.UIService.ShowErrorMessage(MsgResources.TheCredentialsAreInvalid, false);
                return;
            }

            // The table is cleared on both paths. The cached list is cleared only on a full fetch.
            this.acAccounts.Clear();

            if (!filterOnly)
            {
                this.accounts.Clear();

                if (string.IsNullOrEmpty(this.uki))
                {
                    // Saved in the field, so later refreshes reuse the uki without reading
                    // settings again.
                    this.uki = DashlaneHelper.GetUKIFromSettings(this.username, this.password);

                    if (string.IsNullOrEmpty(this.uki))
                    {
                        Kernel.UIService.ShowErrorMessage(MsgResources.UnableToGetAValidUKI, false);
                        return;
                    }
                }

                // Starts as an empty array, so AddRange gets a non-null value if the callback has
                // not replaced it.
                DashlaneAccount[] loadedAccounts = new DashlaneAccount[0];

                Kernel.UIService.ShowWaitProgress(MsgResources.RefreshingTheAccountList, () =>
                    {
                        DashlaneHelper.RefreshAccounts(this.username, this.password, this.uki);
                        loadedAccounts = DashlaneHelper.GetAccountsFromCache();
                    });

                this.accounts.AddRange(loadedAccounts);
            }

            foreach (DashlaneAccount account in this.accounts)
            {
                // An account is kept when the filter is a case-insensitive substring of its Name,
                // Url or Note. A null or empty filter keeps every account, since Contains("") is
                // true. For example, filter "MAIL" keeps an account whose Url contains "mail".
                if(!account.Name.ToLowerInvariant().Contains(Filter.NullToEmpty().ToLowerInvariant()) &&
                   !account.Url.ToLowerInvariant().Contains(Filter.NullToEmpty().ToLowerInvariant()) &&
                   !account.Note.ToLowerInvariant().Contains(Filter.NullToEmpty().ToLowerInvariant()))
                    continue;

                DashlaneAccountModel model = new DashlaneAccountModel(account);
                this.acAccounts.AddObject(model);
            }
        }

        private void OnRefreshButtonActivated(object sender, EventArgs e)
        {
            this.LoadAccounts();
        }

        private void OnAccountsDoubleClick(object sender, EventArgs e)
        {
            // A double-click closes the dialog with OK only when a row is selected and the
            // controller is hosted in a dialog.
            if (this.SelectedAccount != null && this.DialogHost != null)
            {
                this.DialogHost.Close(System.Windows.Forms.DialogResult.OK);
            }
        }

        #endregion

        #endregion
    }
}
