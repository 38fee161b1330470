/*
 * Lets the user pick one entry from a Hub vault inside a dialog. Entries are fetched by vault ID,
 * filtered to two entry definition keys, and shown as children of a single root node that an
 * NSTreeController feeds to the outline view. The bound search field rebuilds that tree, filtered
 * by name. A KVO observer on the selection enables OK only for non-root nodes. OK or a
 * double-click maps the selected node's ID back to a loaded HubEntry and stores it in
 * SelectedHubEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Daldevel.Hub.Interoperability.Entries;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectDaldevelHubEntryViewController")]
    public class SelectDaldevelHubEntryViewController : BaseViewController
    {
        public SelectDaldevelHubEntryViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public SelectDaldevelHubEntryViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Only stores the vault; entries are fetched later, in AwakeFromNib, once the outlets
        /// exist.
        /// </summary>
        public SelectDaldevelHubEntryViewController(HubVault hubVault) : base("SelectDaldevelHubEntryViewController", NSBundle.MainBundle)
        {
            _hubVault = hubVault;
        }

        /// <summary>
        /// Assigned only on the success path of SelectDaldevelHubNode, so it stays null until a
        /// selection resolves.
        /// </summary>
        public Daldevel.Hub.Interoperability.Entities.Entries.HubEntry SelectedHubEntry { get; internal set; }

        public new SelectDaldevelHubEntryView View => (SelectDaldevelHubEntryView)base.View;

        /// <summary>
        /// Exported for KVC so the nib's search field can bind to it; each set is wrapped in
        /// Will/DidChangeValue for observers and then rebuilds the tree.
        /// </summary>
        [Export("searchField")]
        private string SearchField
        {
            get => _searchField;
            set
            {
                WillChangeValue("searchField");
                _searchField = value;
                DidChangeValue("searchField");
                UpdateHierarchy();
            }
        }

        /// <summary>
        /// Entry definition key given to the synthetic vault node, which tells it apart from entry
        /// nodes that carry their entry's own key.
        /// </summary>
        const string ROOT_GROUP_ID = "root";

        /// <summary>
        /// LoadHubEntries keeps only entries whose EntryDefinitionKey is one of these two values;
        /// GetImage switches over the same two values.
        /// </summary>
        readonly string[] _avaliableHubSecretTypes = new[] { "01c413dc-9dc3-425f-83c6-60731f2661b3", "f1450337-c87e-47ba-aa1c-77aaa12b127f" };

        private Daldevel.Hub.Interoperability.Entities.Entries.HubEntry[] _hubEntries;
        private readonly Daldevel.Hub.Interoperability.Entries.HubVault _hubVault;
        private string _searchField;

        /// <summary>
        /// Owns the KVO registration on the tree controller and is disposed in Dispose.
        /// </summary>
        private readonly ObservingHandler _observingHandler = new ObservingHandler();

        [Outlet]
        Client.HeaderView hvHeader { get; set; }

        [Outlet]
        AppKit.NSOutlineView ovHubCredentials { get; set; }

        [Outlet]
        AppKit.NSTreeController tcHubCredentials { get; set; }

        public override void AwakeFromNib()
        {         
            base.AwakeFromNib();

            hvHeader.Title = BusinessResources.CredentialResolverConnectionType_DaldevelHub;
            hvHeader.Image = ImageResources.CredentialHubLarge;
            
            // Loading here, after the outlets are connected, lets UpdateHierarchy reach the tree
            // controller and outline view.
            LoadHubEntries();

            // An empty selection disables OK; otherwise OK follows whether the first selected node
            // is the root.
            _observingHandler.StartObserving(
                tcHubCredentials,
                "selectedObjects",
                NSKeyValueObservingOptions.New,
                (path, obj, change) =>
                {
                    if (tcHubCredentials.SelectedObjects.Length > 0)
                    {
                        RdmHubNodeViewModel hubNodeModel = tcHubCredentials.SelectedObjects[0] as RdmHubNodeViewModel;

                        if (DialogHost != null)
                        {
                            DialogHost.OKButton.Enabled = hubNodeModel.EntryDefinitionKey != ROOT_GROUP_ID;
                        }
                    }
                    else
                    {
                        DialogHost.OKButton.Enabled = false;
                    }
                }
            );

            ovHubCredentials.DoubleClick += HubEntriesDoubleClick;

            // OK starts disabled until the observer reports a usable selection.
            DialogHost.OKButton.Enabled = false;
        }

        /// <summary>
        /// A false result from the base checks vetoes OK before the selection is examined.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;

            return SelectDaldevelHubNode();
        }

        /// <summary>
        /// Returns false for an empty selection, the root node, or an ID with no loaded entry. For
        /// example, selecting an entry node whose ID matches a loaded entry sets SelectedHubEntry
        /// and returns true.
        /// </summary>
        public bool SelectDaldevelHubNode()
        {
            if (tcHubCredentials.SelectedObjects.Length < 1)
            {
                return false;
            }

            var credentialsFilterByEntryDefinitionKey = tcHubCredentials.SelectedObjects[0] as RdmHubNodeViewModel;

            if (credentialsFilterByEntryDefinitionKey.EntryDefinitionKey == ROOT_GROUP_ID)
            {
                return false;
            }

            // Nodes carry only the ID, so the full HubEntry is looked up again in the loaded
            // array; the first match wins.
            var credentialHubEntry =
                    _hubEntries.FirstOrDefault(t => t.ID == credentialsFilterByEntryDefinitionKey.ID);

            if (credentialHubEntry == null)
            {
                return false;
            }

            SelectedHubEntry = credentialHubEntry;
            return true;
        }

        /// <summary>
        /// The double-click handler and the observer are detached before base disposal releases the
        /// native object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ovHubCredentials.DoubleClick -= HubEntriesDoubleClick;
            _observingHandler.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rebuilds the tree: clears the content, creates a root node named after the vault, adds
        /// the matching entries as its leaf children, then adds the root as the only top-level
        /// object.
        /// </summary>
        private void UpdateHierarchy()
        {
            tcHubCredentials.Content = new NSMutableArray();

            var rootGroup = new RdmHubNodeViewModel(_hubVault.Name, _hubVault.ID, ROOT_GROUP_ID);

            // With nothing loaded the tree stays empty, without even the root node.
            if (_hubEntries == null)
            {
                return;
            }

            foreach (var hubEntry in _hubEntries)
            {
                // A null or empty search shows every loaded entry; otherwise matching is a
                // case-insensitive substring test, so "web" matches "My Web Login".
                if (!String.IsNullOrEmpty(SearchField))
                {
                    if (!hubEntry.Name.ToLower().Contains(SearchField.ToLower()))
                    {
                        continue;
                    }
                }

                rootGroup.AddChild(hubEntry);
            }

            tcHubCredentials.AddObject(rootGroup);

            // The root is the only top-level item, so row 0 is always the root and expanding it
            // shows the entries.
            ovHubCredentials.ExpandItem(ovHubCredentials.ItemAtRow(0));
        }

        /// <summary>
        /// Closes with OK only when the selection resolves, but unlike the OK button it does not
        /// run the base OnBeforeOKClick checks.
        /// </summary>
        private void HubEntriesDoubleClick(object sender, EventArgs e)
        {
            if (SelectDaldevelHubNode())
            {
                this.DialogHost.Close(System.Windows.Forms.DialogResult.OK);
            }
        }

        /// <summary>
        /// Fetch, filter, then rebuild; the refresh button reruns the same sequence.
        /// </summary>
        private void LoadHubEntries()
        {
            _hubEntries = DaldevelHubManager.GetEntries(_hubVault.ID);

            // On a null or empty result the tree is not rebuilt, so it keeps its previous content.
            if (_hubEntries == null || _hubEntries.Length < 1)
            {
                return;
            }

            _hubEntries = _hubEntries
                .Where(credential =>
                   _avaliableHubSecretTypes.Contains(credential.EntryDefinitionKey)).ToArray();

            UpdateHierarchy();
        }

        /// <summary>
        /// A refresh fetches the entries again while keeping the current search text, which
        /// UpdateHierarchy applies again.
        /// </summary>
        [Action("butRefresh_Click:")]
        private void butRefreshClick(NSObject sender)
        {
            LoadHubEntries();
        }

        /// <summary>
        /// Each outlet is disposed and set to null, and the null checks make repeated calls
        /// harmless.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (tcHubCredentials != null)
            {
                tcHubCredentials.Dispose();
                tcHubCredentials = null;
            }

            if (hvHeader != null)
            {
                hvHeader.Dispose();
                hvHeader = null;
            }

            if (ovHubCredentials != null)
            {
                ovHubCredentials.Dispose();
                ovHubCredentials = null;
            }
        }

        /// <summary>
        /// Tree node exposed to the tree controller through the KVC keys children, count, leaf,
        /// name and image.
        /// </summary>
        private class RdmHubNodeViewModel : NSObject
        {
            private NSImage _image;
            private string _name;
            private readonly List<RdmHubNodeViewModel> _children = new List<RdmHubNodeViewModel>();

            /// <summary>
            /// Used for the vault root; always shows a folder icon.
            /// </summary>
            public RdmHubNodeViewModel(string name, Guid id, string entryDefinitionKey)
            {
                _name = name;
                ID = id;
                EntryDefinitionKey = entryDefinitionKey;
                _image = ImageResources.GroupFolderSmall;
            }

            /// <summary>
            /// Used for entry nodes; the icon depends on the entry definition key.
            /// </summary>
            public RdmHubNodeViewModel(Daldevel.Hub.Interoperability.Entities.Entries.HubEntry hubEntry)
            {
                _name = hubEntry.Name;
                ID = hubEntry.ID;
                EntryDefinitionKey = hubEntry.EntryDefinitionKey;
                _image = GetImage();
            }

            /// <summary>
            /// Builds a new array from the list on every read.
            /// </summary>
            [Export("children")]
            public RdmHubNodeViewModel[] Children => _children.ToArray();

            [Export("count")]
            public int Count => _children.Count;

            public string EntryDefinitionKey { get; private set; }

            public Guid ID { get; private set; }

            /// <summary>
            /// Any node without children is a leaf, including the root when the search matches
            /// nothing.
            /// </summary>
            [Export("leaf")]
            public bool IsLeaf => _children.Count == 0;

            [Export("name")]
            public string Name
            {
                get => _name;
                set
                {
                    WillChangeValue("name");
                    _name = value;
                    DidChangeValue("name");
                }
            }

            [Export("image")]
            private NSImage Image => _image;

            public void AddChild(Daldevel.Hub.Interoperability.Entities.Entries.HubEntry hubEntry)
            {
                _children.Add(new RdmHubNodeViewModel(hubEntry));
            }

            /// <summary>
            /// Returns null for any other key, so such a node would have no icon.
            /// </summary>
            private NSImage GetImage()
            {
                switch (EntryDefinitionKey)
                {
                    case "01c413dc-9dc3-425f-83c6-60731f2661b3":
                        return ImageResources.DataEntryWebSmall;
                    case "f1450337-c87e-47ba-aa1c-77aaa12b127f":
                        return ImageResources.CredentialDefaultSmall;
                    default:
                        return null;
                }
            }
        }
    }
}
