/*
 * Builds the settings editor for an email account data entry as four tabs: General, POP3, IMAP and
 * SMTP. The constructor creates one child controller per tab from the same connection type
 * descriptor. LoadView then loads this view and adds a tab item for each page to the
 * tvSettingsDetails tab view. Each child's ConnectionModel and isEditable are bound to this
 * controller's, so all tabs edit one shared model and share one editable state.
 */
using System;
using AppKit;
using Foundation;
using Client;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    [Foundation.Register("EmailDataEntrySettingsViewController")]
    [EditorForTypeDescriptor(typeof(DataEntryEmailAccountConnectionTypeDescriptor))]
    public class EmailDataEntrySettingsViewController : BaseDataEntrySettingsViewController
    {
		#region Constructors
        
		// Called when created from unmanaged code
		public EmailDataEntrySettingsViewController(IntPtr handle) : base(handle)
		{
		}
        
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public EmailDataEntrySettingsViewController(NSCoder coder) : base(coder)
		{
		}

        // Call to load from the XIB/NIB file
        public EmailDataEntrySettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "EmailDataEntrySettingsViewController", NSBundle.MainBundle)
        {
            // Every page is built from the descriptor passed to the base constructor; the tab
            // items themselves are only created later, in LoadView.
            _tabPages = new[]
            {
                new TabPage<BaseSettingsViewController>(
                    UIResources.gbGeneral,
                    new EmailDataEntrySettings.GeneralTabViewController(ConnectionTypeDescriptor)),

                new TabPage<BaseSettingsViewController>(
                    UIResources.gbPOP3,
                    new EmailDataEntrySettings.POP3TabViewController(ConnectionTypeDescriptor)),

                new TabPage<BaseSettingsViewController>(
                    UIResources.gbIMAP,
                    new EmailDataEntrySettings.IMAPTabViewController(ConnectionTypeDescriptor)),

                new TabPage<BaseSettingsViewController>(
                    UIResources.gbSMTP,
                    new EmailDataEntrySettings.SMTPTabViewController(ConnectionTypeDescriptor)),
            };
        }

        #endregion

        #region IBOutlets

        [Outlet]
        AppKit.NSTabView tvSettingsDetails { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (tvSettingsDetails != null)
            {
                tvSettingsDetails.Dispose();
                tvSettingsDetails = null;
            }
        }

        #endregion

        private readonly TabPage<BaseSettingsViewController> [] _tabPages;

        public new EmailDataEntrySettingsView View => (EmailDataEntrySettingsView)base.View;

        public override void LoadView()
        {
            // base.LoadView runs first so that the nib's outlets, including tvSettingsDetails, are
            // connected before tab items are added to it.
            base.LoadView();

            _tabPages.ForEach(ConfigureTabItem);
        }

        public override bool OnBeforeOKClick()
        {
            // When the entry has no connection type info of type Credential, OK is accepted at
            // once and base validation is skipped. Only entries that have such an info go through
            // base.OnBeforeOKClick.
            if (ConnectionModel.Connection.DataEntry.ConnectionTypeInfos.FirstOrDefault(c => c.DataEntryConnectionType == DataEntryConnectionType.Credential) == null)
                return true;
            
            return base.OnBeforeOKClick();
        }

        private void ConfigureTabItem(TabPage<BaseSettingsViewController> tabPage)
        {
            var tabViewItem = new NSTabViewItem
            {
                Label = tabPage.Label,
            };

            // A page without a controller still gets a labeled tab item, but with no view.
            if (tabPage.ViewController != null)
            {
                // Because these bind to this controller's keys, a replaced ConnectionModel or a
                // changed isEditable reaches the child with no further wiring.
                tabPage.ViewController.Bind("ConnectionModel", this, "ConnectionModel", ObjectHelper.NSDictionaryEmpty);
                tabPage.ViewController.Bind("isEditable", this, "isEditable", ObjectHelper.NSDictionaryEmpty);

                tabViewItem.View = tabPage.ViewController.View;
            }

            tvSettingsDetails.Add(tabViewItem);
        }
    }
}
