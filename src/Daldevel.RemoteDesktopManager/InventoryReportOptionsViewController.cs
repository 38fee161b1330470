/*
 * Presents which inventory report sections are included, under a header with the inventory report
 * image and title, and exposes them to bindings through the key "inventoryReport". When built from
 * a Connection it copies the six Show flags into its own model, so edits change that model and not
 * the connection.
 */
using System;

using Foundation;
using AppKit;

using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register("InventoryReportOptionsViewController")]
    public partial class InventoryReportOptionsViewController : BaseViewController
    {
        #region Variables


        #endregion

        #region Constructors
        public InventoryReportOptionsViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public InventoryReportOptionsViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Reading InventoryReport lazily creates a fresh model, then each Show flag is copied;
        /// connection and its InventoryReport must be non-null or a NullReferenceException is
        /// thrown.
        /// </summary>
        public InventoryReportOptionsViewController(Connection connection) : base("InventoryReportOptionsSettingsView", NSBundle.MainBundle)
        {
            this.InventoryReport.ShowSystemInformations = connection.InventoryReport.ShowSystemInformations;
            this.InventoryReport.ShowLogicalDrives = connection.InventoryReport.ShowLogicalDrives;
            this.InventoryReport.ShowNetworkAdapters = connection.InventoryReport.ShowNetworkAdapters;
            this.InventoryReport.ShowLocalAccounts = connection.InventoryReport.ShowLocalAccounts;
            this.InventoryReport.ShowProducts = connection.InventoryReport.ShowProducts;
            this.InventoryReport.ShowWindowsHotFixs = connection.InventoryReport.ShowWindowsHotFixs;
        }

        /// <summary>
        /// Leaves every flag as a new InventoryReportConnection holds it.
        /// </summary>
        public InventoryReportOptionsViewController() : base() { }

        #endregion

        #region Properties

        [Export("inventoryReport")]
        public InventoryReportConnectionModel InventoryReport
        {
            get
            {
                // Created on first read; assigning null makes the next read create a new, empty
                // model.
                if (this.inventoryReport == null)
                {
                    this.inventoryReport = new InventoryReportConnectionModel(new InventoryReportConnection());
                }
                return this.inventoryReport;
            }
            set
            {
                this.inventoryReport = value;
            }
        }

        public new InventoryReportOptionsView View
        {
            get
            {
                return (InventoryReportOptionsView)base.View;
            }
        }

        #endregion

        #region IBOutletst

        public InventoryReportConnectionModel inventoryReport;

        [Outlet]
        HeaderView hvHeaderView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (this.hvHeaderView != null)
            {
                this.hvHeaderView.Dispose();
                this.hvHeaderView = null;
            }
        }

        #endregion

        #region Overrides

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // The header outlet is connected once base.AwakeFromNib has run, so the image and
            // title are set here.
            this.hvHeaderView.Image = ImageResources.RibbonInventoryReportLarge;
            this.hvHeaderView.Title = UIResources.FrmInventoryReportOptions_WizardTitle;
        }

        #endregion
    }
}
