/*
 * Shows the Keeper records fetched for an email and password as a folder tree and lets the user
 * pick one record as credentials. AwakeFromNib calls RestoreRecords, which stores the fetched
 * array in records and builds the tree. The search binding and the refresh action rebuild the tree
 * from that cached array. A key-value observer on the selection toggles the dialog's OK button. OK
 * or a double-click copies the chosen record into KeeperRecordCredentials by matching the selected
 * node's Uid against records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using Client;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The chosen record is exposed through KeeperRecordCredentials, which stays null until
    /// RetrieveCredentials succeeds.
    /// </summary>
    [Register("SelectKeeperCredentialsViewController")]
    public class SelectKeeperCredentialsViewController : BaseViewController
    {
        #region Variables

        /// <summary>
        /// Login passed to KeeperManager.GetAccounts on the first load and on every refresh.
        /// </summary>
        private readonly string email;
        private readonly string password;
        /// <summary>
        /// Last fetched records, null until a fetch returns; used both to build the tree and to
        /// resolve a selected Uid back to a record.
        /// </summary>
        private KeeperRecord[] records;
        private string searchString;

        private KeeperRecord keeperRecordCredentials;

        #endregion

        #region Constructors

        public SelectKeeperCredentialsViewController(nint handle) : base(handle) { }

        [Export("initWithCoder:")]
        public SelectKeeperCredentialsViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Loads the nib named after this class; no fetching happens until AwakeFromNib.
        /// </summary>
        public SelectKeeperCredentialsViewController(string email, string password) : base(nameof(SelectKeeperCredentialsViewController), NSBundle.MainBundle)
        {
            this.password = password;
            this.email = email;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Supplies the expand and collapse buttons, which are created in code and configured in
        /// AwakeFromNib, to the hosting dialog.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls => new NSControl[] { btnExpandAll, btnCollapseAll };

        public KeeperRecord KeeperRecordCredentials
        {
            get => keeperRecordCredentials;
            private set => keeperRecordCredentials = value;
        }

        public new SelectKeeperCredentialsView View => (SelectKeeperCredentialsView)base.View;

        #endregion

        #region Bindings

        /// <summary>
        /// Exported as searchString for key-value binding; every assignment rebuilds the whole
        /// tree, and a null or empty value means no filter.
        /// </summary>
        [Export("searchString")]
        private string SearchString
        {
            get => searchString;
            set
            {
                this.WillChangeValue(nameof(SearchString));
                searchString = value;
                this.DidChangeValue(nameof(SearchString));

                RefreshTree();
            }
        }

        #endregion

        #region Strong variables

        /// <summary>
        /// These buttons are not nib outlets, so AwakeFromNib sets their titles, style and
        /// handlers, and Dispose removes the handlers.
        /// </summary>
        private readonly NSButton btnCollapseAll = new NSButton();
        private readonly NSButton btnExpandAll = new NSButton();
        private readonly ObservingHandler observer = new ObservingHandler();

        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            hvHeader.Image = ImageResources.CredentialKeeperLarge;
            hvHeader.Title = BusinessResources.CredentialResolverConnectionType_Keeper;

            btnExpandAll.Title = UIResources.butExpandAll;
            btnExpandAll.BezelStyle = NSBezelStyle.Rounded;
            btnExpandAll.Bordered = true;
            btnExpandAll.Font = NSFont.SystemFontOfSize(13);
            btnExpandAll.SetButtonType(NSButtonType.MomentaryPushIn);
            btnExpandAll.Activated += Handle_btnExpandAllClicked;

            btnCollapseAll.Title = UIResources.butCollapseAll;
            btnCollapseAll.BezelStyle = NSBezelStyle.Rounded;
            btnCollapseAll.Bordered = true;
            btnCollapseAll.Font = NSFont.SystemFontOfSize(13);
            btnCollapseAll.SetButtonType(NSButtonType.MomentaryPushIn);
            btnCollapseAll.Activated += Handle_btnCollapseAllClicked;

            // Builds the first tree before the selection observer is registered.
            RestoreRecords();

            // OK is enabled only when the first selected node's Uid matches a record; folder nodes
            // carry generated GUIDs rather than record uids.
            observer.StartObserving(tcCredTree, @"selectedObjects[0]", NSKeyValueObservingOptions.New, (keyPath, ofObject, change) =>
            {
                if (tcCredTree.SelectedObjects.Length <= 0) return;

                var treeElement = tcCredTree.SelectedObjects[0] as CredentialTreeController;

                var selectedCredentials = records.FirstOrDefault(s => s.Uid == treeElement.Uid);

                if (DialogHost != null)
                {
                    DialogHost.OKButton.Enabled = selectedCredentials != null;
                }
            });

            ovCredentialList.DoubleClick += Handle_DoubleAction;
        }

        /// <summary>
        /// Detaches the handlers added in AwakeFromNib and stops observing before base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ovCredentialList.DoubleClick -= Handle_DoubleAction;
            btnCollapseAll.Activated -= Handle_btnCollapseAllClicked;
            btnExpandAll.Activated -= Handle_btnExpandAllClicked;
            observer.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Succeeds only if the base check passes and the selection resolves to a record, which is
        /// stored as the result.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick()) return false;

            return RetrieveCredentials();
        }

        private void Handle_DoubleAction(object sender, EventArgs e)
        {
            if (RetrieveCredentials())
            {
                DialogHost.Close(System.Windows.Forms.DialogResult.OK);
            }
        }

        /// <summary>
        /// Stores nothing and returns false when there is no selection or no record has the
        /// selected Uid.
        /// </summary>
        private bool RetrieveCredentials()
        {
            if (tcCredTree.SelectedObjects.Length == 0) return false;

            var treeElement = tcCredTree.SelectedObjects[0] as CredentialTreeController;

            var selectedCredentials = records.FirstOrDefault(s => s.Uid == treeElement.Uid);
            if (selectedCredentials == null) return false;

            KeeperRecordCredentials = selectedCredentials;
            return true;
        }

        /// <summary>
        /// Rebuilds from scratch. Each filtered record becomes a leaf under folder nodes taken from
        /// its slash-separated Folder. All top-level nodes go under one Home root, which is then
        /// expanded. Replacing the content also drops the current selection.
        /// </summary>
        private void RefreshTree()
        {
            tcCredTree.Content = new NSMutableArray();

            var treeElements = new List<CredentialTreeController>();

            // This filtered copy shadows the records field inside this method.
            var records = GetUserRecords();

            if (records.Length > 0)
            {
                foreach (var record in records)
                {
                    if (string.IsNullOrWhiteSpace(record.Folder))
                    {
                        treeElements.Add(new CredentialTreeController(record.Title, record.Uid));
                    }
                    else
                    {
                        var path = record.Folder.Split('/');
                        var lastElement = new CredentialTreeController(record.Title, record.Uid);
                        // Builds bottom-up. For the Folder "Work/Servers", at i = 1 FindFolder
                        // looks for Work then Servers, and a new Servers node takes the leaf if it
                        // is missing. At i = 0 it looks for Work. If Work is missing, a new Work
                        // takes Servers and, being new at depth 0, joins the top level. If Work
                        // exists, Servers is attached to it.
                        for (int i = path.GetUpperBound(0); i >= 0; i--)
                        {
                            bool isNew = false;
                            CredentialTreeController treeElement = FindFolder(treeElements, path, i);
                            if (treeElement == null)
                            {
                                isNew = true;
                                treeElement = new CredentialTreeController(path[i]);
                            }
                            // When both folders already exist, re-adding the same child instance
                            // is skipped by AddElement, so chains are not duplicated.
                            treeElement.AddElement(lastElement);
                            lastElement = treeElement;

                            if ((i == 0) && isNew)
                            {
                                treeElements.Add(lastElement);
                            }
                        }
                    }
                }
            }

            var root = new CredentialTreeController(UIResources.lblHome);
            foreach (var p in treeElements)
            {
                root.AddElement(p);
            }
            tcCredTree.AddObject(root);
            ovCredentialList.ExpandItem(root);
        }

        /// <summary>
        /// Walks path[0] through path[depth] down from the top-level nodes. It returns the node at
        /// depth, or null as soon as a segment is missing.
        /// </summary>
        private static CredentialTreeController FindFolder(IEnumerable<CredentialTreeController> elements, string[] path, int depth)
        {
            CredentialTreeController folder = null;
            for (int j = 0; j <= depth; j++)
            {
                // Childless nodes count as leaves here, so a record titled like a segment is never
                // taken as that folder; the name comparison is case-sensitive.
                folder = elements.FirstOrDefault(c => !c.IsLeaf && c.Name == path[j]);
                if (folder == null) return null;
                elements = folder.Children;
            }
            return folder;
        }

        private void Handle_btnCollapseAllClicked(object sender, EventArgs e)
        {
            ovCredentialList?.CollapseAll();
        }

        private void Handle_btnExpandAllClicked(object sender, EventArgs e)
        {
            ovCredentialList?.ExpandAll();
        }

        private KeeperRecord[] GetUserRecords()
        {
            // Before any successful fetch, the tree is just an empty Home root.
            if (records == null) return new KeeperRecord[0];

            if (!string.IsNullOrEmpty(SearchString))
            {
                var tempRecords = new List<KeeperRecord>();
                foreach (var record in records)
                {
                    // Case-insensitive substring match on the title only; e.g. search "srv" keeps
                    // "Prod SRV01".
                    if (record.Title.ToLower().Contains(SearchString.ToLower()))
                    {
                        tempRecords.Add(record);
                    }
                }
                return tempRecords.ToArray();
            }

            return records.ToArray();
        }

        private void RestoreRecords()
        {
            try
            {
                records = KeeperManager.GetAccounts(email, password);
            }
            catch (Exception ex)
            {
                // The exception is only logged, and records keeps what it held before.
                LogManager.LogDebug(ex);
            }

            // A failed first load leaves records null and shows the error. If a later refresh
            // throws, the earlier array remains, so the old records are redrawn with no error.
            if (records != null)
            {
                RefreshTree();
            }
            else
            {
                UIService.ShowErrorMessage(MsgResources.ConnectionFailed);
            }
        }

        #region Strongly-typed designer connections

        #pragma warning disable CS0169

        #pragma warning restore CS0169

        [Outlet]
        private HeaderView hvHeader { get; set; }

        [Outlet]
        private NSOutlineView ovCredentialList { get; set; }

        [Outlet]
        private NSTreeController tcCredTree { get; set; }

        #endregion

        #region Strongly-typed designer actions

        /// <summary>
        /// Fetches again with the same login and rebuilds the tree.
        /// </summary>
        [Action("butRefresh_Click:")]
        private void Handle_btnRefresh(NSObject sender)
        {
            RestoreRecords();
        }

        #endregion

        #region Helper classes

        /// <summary>
        /// Tree node read through the exported children, count, leaf, name and image keys. It is
        /// either a record leaf with the record's Uid or a folder with a new GUID.
        /// </summary>
        private sealed class CredentialTreeController : NSObject
        {
            #region Variables

            private readonly List<CredentialTreeController> children = new List<CredentialTreeController>();
            private readonly bool isFolder;
            private readonly string name;

            private string uid;

            #endregion

            #region Constructors

            public CredentialTreeController(string name, string uid)
            {
                this.name = name;
                Uid = uid;
                isFolder = false;
            }

            public CredentialTreeController(string name)
            {
                this.name = name;
                Uid = Guid.NewGuid().ToString();
                isFolder = true;
            }

            #endregion

            #region Properties

            [Export("children")]
            public CredentialTreeController[] Children => children.ToArray();

            [Export("count")]
            public int Count => children.Count;

            /// <summary>
            /// The icon follows the constructor used, not whether the node has children.
            /// </summary>
            [Export("image")]
            public NSImage Image => isFolder ? ImageResources.GroupFolderSmall : ImageResources.CredentialKeeperSmall;

            /// <summary>
            /// Depends on child count, not isFolder; a folder is a leaf only in the case of the
            /// Home root when no records are shown.
            /// </summary>
            [Export("leaf")]
            public bool IsLeaf => children.Count == 0;

            [Export("name")]
            public string Name => name;

            public string Uid
            {
                get => uid;
                private set => uid = value;
            }

            #endregion

            #region Public methods

            /// <summary>
            /// Skips an element already present, which RefreshTree relies on when a folder chain is
            /// reached again for another record.
            /// </summary>
            public void AddElement(CredentialTreeController element)
            {
                if (!children.Contains(element))
                {
                    children.Add(element);
                }
            }

            #endregion
        }

        #endregion
    }
}
