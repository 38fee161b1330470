/*
 * Lets the user pick an account from a vault entry tree shown in a dialog. A tree view model,
 * built from the credentials given to the constructor, loads and filters the entries, and its tree
 * and the filter text are exposed under exported keys for key-value binding. After the nib awakes,
 * the controller observes the tree controller's selection and enables the host's OK button only
 * while the selected node carries an Account. Double-clicking a row clicks that button. The
 * observer added in AwakeFromNib is removed in Dispose.
 */
using System;
using CoreGraphics;
using CoreImage;
using AppKit;
using Foundation;
using ObjCRuntime;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using PasswordManagement.ZohoVault;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectZohoVaultEntryViewController")]
    public class SelectZohoVaultEntryViewController : BaseViewController
    {
        #region Variables declarations

        /// <summary>
        /// Only the credential constructor sets this; the handle and coder constructors leave it
        /// null.
        /// </summary>
        readonly ZohoVaultTreeViewModel zohoVaultTreeViewModel;

        #endregion
        #region Constructors

        public SelectZohoVaultEntryViewController(IntPtr handle) :
            base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SelectZohoVaultEntryViewController(NSCoder coder) : base(coder)
        {
        }

        public SelectZohoVaultEntryViewController(string userName, string password, string passphrase)
            : base(nameof(SelectZohoVaultEntryViewController), NSBundle.MainBundle)
        {
            zohoVaultTreeViewModel = new ZohoVaultTreeViewModel(userName, password, passphrase);
        }

        #endregion
        #region Controls

        /// <summary>
        /// Backing field for Filter; it starts empty and changes through the Filter setter, which
        /// raises the change notifications.
        /// </summary>
        string filter = String.Empty;

        [Outlet]
        HeaderView hvHeader { get; set; }

        [Outlet]
        NSOutlineView ovEntries { get; set; }

        [Outlet]
        NSTreeController tcEntries { get; set; }

        #endregion

        #region Properties
        #endregion

        #region Methods

        [Action("butRefreshClick:")]
        void butRefreshClick(NSObject sender)
        {
            // Reloads the whole tree from the vault through the model.
            zohoVaultTreeViewModel.LoadItemsInTree();
        }

        void ReleaseDesignerOutlets()
        {
            if (hvHeader != null)
            {
                hvHeader.Dispose();
                hvHeader = null;
            }

            if (ovEntries != null)
            {
                ovEntries.Dispose();
                ovEntries = null;
            }

            if (tcEntries != null)
            {
                tcEntries.Dispose();
                tcEntries = null;
            }
        }

        #endregion

        #region Ovverided Methods

        public Account CurrentAccount
        {
            get
            {
                // Only the first selected node counts; a node whose Tag is not an Account, or an
                // empty selection, yields null.
                if (tcEntries.SelectedObjects.Length != 0 && tcEntries.SelectedObjects[0] is ITreeListNode item && item.Tag is Account account)
                    return account;

                return null;
            }
        }

        [Export("filter")]
        public string Filter
        {
            get { return filter; }
            set
            {
                // The will/did pair brackets both the assignment and the model filtering, so bound
                // observers read the new value only after the entries are filtered.
                WillChangeValue("filter");
                filter = value;
                zohoVaultTreeViewModel.FilterEntries(filter);
                DidChangeValue("filter");
            }
        }

        [Export("treeView")]
        public TreeList TreeView => (TreeList)zohoVaultTreeViewModel.TreeView;

        public new SelectZohoVaultEntryView View => (SelectZohoVaultEntryView)base.View;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            hvHeader.Image = ImageResources.CredentialZohoVaultLarge;
            hvHeader.Title = UIResources.FrmSelectZohoVaultEntry_WizardTitle;

            ovEntries.Delegate = new SubOutlineViewDelegate();
            ovEntries.DoubleClick += OvEntriesDoubleClick;

            zohoVaultTreeViewModel.LoadItemsInTree();

            // Paired with RemoveObserver in Dispose; ObserveValue handles the resulting
            // notifications.
            tcEntries.AddObserver(this, "selectedObjects".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
        }

        protected override void Dispose(bool disposing)
        {
            tcEntries.RemoveObserver(this,"selectedObjects", IntPtr.Zero);

            base.Dispose(disposing);
        }

        public override void ObserveValue(NSString keyPath, NSObject observedObject, NSDictionary change, IntPtr context)
        {
            // Only selection changes from this tree controller are handled here; any other
            // notification goes to the base class.
            if (observedObject == tcEntries && keyPath == "selectedObjects".ToNSString())
            {
                // DialogHost can be null, in which case the selection change updates nothing.
                if (DialogHost != null)
                    DialogHost.OKButton.Enabled = CurrentAccount != null;
                return;
            }

            base.ObserveValue(keyPath, observedObject, change, context);
        }

        void OvEntriesDoubleClick(object sender, EventArgs e)
        {
            // Reuses the OK button's action, so a double-click behaves the same as confirming the
            // dialog.
            if (DialogHost != null)
                DialogHost.OKButton.PerformClick(this);
        }

        #endregion

        class SubOutlineViewDelegate : NSOutlineViewDelegate
        {
            public SubOutlineViewDelegate()
            {
            }

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                // Each row reuses the "inCell" view; its text is bound to the row object's
                // "item.Title" key path, and every row gets the same small icon.
                var cell = (NSTableCellView)outlineView.MakeView("inCell", this);
                cell.TextField.Bind("value".ToNSString(), item, "item.Title", ObjectHelper.NSDictionaryEmpty);
                cell.ImageView.Image = ImageResources.CredentialDefaultSmall;
                return cell;
            }
        }
    }
}
