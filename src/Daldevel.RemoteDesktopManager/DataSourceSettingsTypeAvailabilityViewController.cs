/*
 * Lets the user choose which connection types, entry types and session tools a data source makes
 * available, by keeping a list of excluded IDs that is written back to the data source settings
 * when OK is clicked. When the nib loads, the controller copies the current exclusions, builds a
 * fixed category tree in tcTypes and starts observing that tree's selection. A change of selection
 * or of Filter rebuilds acTypes for the selected category. Each row is a ConnectionType whose
 * checkbox starts from the exclusion list and writes back to it through UpdateExcluded.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using ObjCRuntime;
using Daldevel.RemoteDesktopManager.Business;
using Client;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsTypeAvailabilityViewController")]
    public class DataSourceSettingsTypeAvailabilityViewController : BaseDataSourceSettingsViewController
    {
        /// <summary>
        /// Working copy of the unchecked type IDs and tool IDs. It changes only through
        /// UpdateExcluded, and the settings object is assigned only in OnBeforeOKClick.
        /// </summary>
        private List<string> excluded = new List<string>();
        /// <summary>
        /// Watches the tree controller's selection so the type list follows the chosen category; it
        /// is disposed in Dispose.
        /// </summary>
        private readonly ObservingHandler observer = new ObservingHandler();

        #region Constructor
        public DataSourceSettingsTypeAvailabilityViewController(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsTypeAvailabilityViewController(NSCoder coder)
            : base(coder)
        {
        }


        public DataSourceSettingsTypeAvailabilityViewController()
            : base("DataSourceSettingsTypeAvailabilityViewController", NSBundle.MainBundle)
        {
        }

        #endregion
        
        #region Accessor

        #pragma warning disable 0169
        #pragma warning disable 0414

        [Outlet]
        AppKit.NSArrayController acTypes { get; set; }

        [Outlet]
        AppKit.NSOutlineView ovCategories { get; set; }

        [Outlet]
        AppKit.NSTreeController tcTypes { get; set; }

        string filter;
        /// <summary>
        /// Exported for key-value access. A null value keeps every row, and each assignment
        /// rebuilds the list immediately.
        /// </summary>
        [Export("filter")]
        public string Filter
        {
            get { return filter; }
            set
            {
                // The field must be set before OnFilterChanged runs, because FilterOut reads
                // Filter during the rebuild.
                filter = value;
                OnFilterChanged();
            }
        }

        public new DataSourceSettingsTypeAvailabilityView View => (DataSourceSettingsTypeAvailabilityView)base.View;

        #pragma warning restore 0169
        #pragma warning restore 0414

        #endregion
        
        #region Cocoa Actions

        [Action("SelectAll:")]
        void SelectAll(NSObject sender)
        {
            // Only the arranged rows are touched, meaning the current category after filtering;
            // hidden types keep their state. Each Include assignment also updates excluded.
            foreach (ConnectionType entry in acTypes.ArrangedObjects())
            {
                entry.Include = true;
            }
        }

        [Action("UnSelectAll:")]
        void UnSelectAll(NSObject sender)
        {
            // Same scope as SelectAll: each arranged row's setter adds its key to excluded.
            foreach (ConnectionType entry in acTypes.ArrangedObjects())
            {
                entry.Include = false;
            }
        }

        /// <summary>
        /// Releases the three outlets and nulls them, so repeated calls skip what has already been
        /// released.
        /// </summary>
        void DisposeAccessor()
        {
            if (acTypes != null)
            {
                acTypes.Dispose();
                acTypes = null;
            }

            if (tcTypes != null)
            {
                tcTypes.Dispose();
                tcTypes = null;
            }
            
            if (ovCategories != null)
            {
                ovCategories.Dispose();
                ovCategories = null;
            }

        }

        #endregion

        #region Methodes

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Entries are copied rather than the array being kept, so unchecking items changes
            // nothing in the settings until OK.
            foreach (var entry in DataSourceSettingsModel.DataSourceSettings.ExcludedTypes)
            {
                excluded.Add(entry);
            }

            // The New option delivers the new selection; the handler ignores the payload and
            // simply rebuilds the list from tcTypes.SelectedNodes.
            observer.StartObserving(tcTypes, nameof(tcTypes.SelectedNodes), NSKeyValueObservingOptions.New, ObserverValueChanged);

            // Observation starts before this call, so the row selected at the end of LoadFilter
            // can trigger the first listing through ObserverValueChanged.
            LoadFilter();
            // Sorts on the "name" key that ConnectionType exports, ignoring case, so "ssh" and
            // "SSH" sort together.
            acTypes.SortDescriptors = new[] { new NSSortDescriptor("name", true, new Selector("caseInsensitiveCompare:")) };
        }

        public override bool OnBeforeOKClick()
        {
            // Replaces the stored exclusions wholesale with the working list.
            DataSourceSettingsModel.DataSourceSettings.ExcludedTypes = excluded.ToArray();
            return base.OnBeforeOKClick();
        }

        /// <summary>
        /// Keeps excluded free of duplicates. Unchecking the same ID twice adds it once, and
        /// checking an ID that is not listed does nothing.
        /// </summary>
        public void UpdateExcluded(string entry, bool included)
        {
            if (!included)
            {
                if (!excluded.Contains(entry))
                {
                    excluded.Add(entry);
                }
            }
            else
            {
                if (excluded.Contains(entry))
                {
                    excluded.Remove(entry);
                }
            }
        }

        private void ObserverValueChanged(string keyPath, NSObject changeOf, NSDictionary dictionary)
        {
            OnFilterChanged();
        }

        /// <summary>
        /// Used for categories handled by the default branch. It applies the support check and the
        /// name filter, but unlike the Session branch it does not check IsSystem or the category.
        /// </summary>
        private void LoadDescriptors(IConnectionTypeDescriptor[] Descriptors)
        {
            foreach (IConnectionTypeDescriptor e in Descriptors)
            {
                if (Kernel.SupportService.IsSupported(e))
                {
                    if (!FilterOut(e.Name))
                    {
                        bool Included = IsIncluded(e.TypeID);
                        acTypes.AddObject(new ConnectionType(e, Included, this));
                    }
                }
            }
        }

        private bool IsIncluded(string Key)
        {
            // An item counts as included unless its key appears in excluded, so unknown IDs start
            // checked.
            return !excluded.Contains(Key);
        }

        private bool FilterOut(string Key)
        {
            // Case-insensitive substring match. With filter "ssh", a name "SSH Shell" is kept and
            // "RDP" is filtered out. An empty filter keeps everything, since every string contains
            // "".
            return Filter != null && !Key.ToLower().Contains(Filter.ToLower());
        }

        private void LoadFilter()
        {
            // Four leaves under the Session group, each tied to one connection category; the group
            // itself uses ConnectionCategory.Null, which OnFilterChanged treats as every category.
            NSMutableArray children = new NSMutableArray();
            children.Add(new BaseItem(ItemTypeEnum.Session, UIResources.butRemoteConnections, ConnectionCategory.Application));
            children.Add(new BaseItem(ItemTypeEnum.Session, UIResources.butVirtualizationConnections, ConnectionCategory.Virtual));
            children.Add(new BaseItem(ItemTypeEnum.Session, UIResources.butCloudExplorerConnections, ConnectionCategory.Cloud));
            children.Add(new BaseItem(ItemTypeEnum.Session, UIResources.butOtherConnections, ConnectionCategory.Other));

            // Only the Session item has children; the remaining top-level items are leaves
            // identified by item type alone.
            tcTypes.AddObject(new BaseItem(ItemTypeEnum.Session, UIResources.gbSession, ConnectionCategory.Null, children));
            tcTypes.AddObject(new BaseItem(ItemTypeEnum.Information, UIResources.butInformation));
            tcTypes.AddObject(new BaseItem(ItemTypeEnum.Contact, UIResources.butContactConnections));
            tcTypes.AddObject(new BaseItem(ItemTypeEnum.Document, UIResources.butDocumentConnections));
            tcTypes.AddObject(new BaseItem(ItemTypeEnum.CredentialEntry, UIResources.gbFolder));
            tcTypes.AddObject(new BaseItem(ItemTypeEnum.Credential, UIResources.butCredentials));
            tcTypes.AddObject(new BaseItem(ItemTypeEnum.CredentialRepository, UIResources.butSynchronizers));
            tcTypes.AddObject(new BaseItem(ItemTypeEnum.VPN, UIResources.gbVPN));
            tcTypes.AddObject(new BaseItem(ItemTypeEnum.MacroShellScript, UIResources.lblMacroScriptTool));
            tcTypes.AddObject(new BaseItem(ItemTypeEnum.SessionToolBarApplication, UIResources.butApplicationTool));

            // Row 0 is the Session group, so the first listing shows all session categories.
            ovCategories.SelectRow(0, false);
        }

        private void OnFilterChanged()
        {
            // With no selection the current rows stay as they are instead of being cleared.
            if (tcTypes.SelectedNodes == null)
            {
                return;
            }

            if (tcTypes.SelectedNodes.Length == 0)
            {
                return;
            }
            
            // Only the first selected node is used if several are selected.
            BaseItem Category = (BaseItem)tcTypes.SelectedNodes[0].RepresentedObject;
            // Emptied before refilling, so switching categories replaces rows instead of appending
            // to them.
            acTypes.Clear();

            switch (Category.ItemType)
            {
                case ItemTypeEnum.Session:
                    foreach (ConnectionTypeDescriptor descriptor in ConnectionTypeManager.Descriptors)
                    {
                        if (Kernel.SupportService.IsSupported(descriptor))
                        {
                            // Requires a non-system descriptor whose category matches the selected
                            // node, or any category when the node is the Null-category group, and
                            // whose own category is one of the five listed. Selecting "Cloud"
                            // therefore shows only Cloud descriptors.
                            if (!descriptor.IsSystem &&
                                (Category.Category == ConnectionCategory.Null || descriptor.ConnectionCategory == Category.Category) &&
                                (descriptor.ConnectionCategory == ConnectionCategory.Null ||
                                 descriptor.ConnectionCategory == ConnectionCategory.Application ||
                                 descriptor.ConnectionCategory == ConnectionCategory.Virtual ||
                                 descriptor.ConnectionCategory == ConnectionCategory.Cloud ||
                                 descriptor.ConnectionCategory == ConnectionCategory.Other))
                            {
                                if (!FilterOut(descriptor.Name))
                                {
                                    bool Included = IsIncluded(descriptor.TypeID);
                                    acTypes.AddObject(new ConnectionType(descriptor, Included, this));
                                }
                            }
                        }
                    }

                    break;

                case ItemTypeEnum.SessionToolBarApplication:
                    foreach (SessionTool Tool in SessionToolManager.SessionTools)
                    {
                        // Tools whose default visibility is None, Contextual or Launch are
                        // skipped; the rest are listed and keyed by Tool.ID.
                        if (Tool.DefaultVisibility != MacroScriptToolVisibility.None &&
                            Tool.DefaultVisibility != MacroScriptToolVisibility.Contextual &&
                            Tool.DefaultVisibility != MacroScriptToolVisibility.Launch)
                        {
                            if (!FilterOut(Tool.Name))
                            {
                                bool Included = IsIncluded(Tool.ID);
                                acTypes.AddObject(new ConnectionType(Tool, Included, this));
                            }
                        }
                    }

                    break;


                default:
                    // Any other item type takes its descriptors from ConnectionManager for that
                    // type.
                    IConnectionTypeDescriptor[] Descriptors =
                        ConnectionManager.GetDescriptors(Category.ItemType);
                    LoadDescriptors(Descriptors);
                    break;
            }
        }

        #endregion

        #region IDisposable Support

        protected override void Dispose(bool disposing)
        {
            // Stops the selection observation before the base class disposes the controller.
            observer.Dispose();
            base.Dispose(disposing);
        }

        #endregion


        /// <summary>
        /// Row object for the type list, exposing name, icon and isIncluded for key-value binding.
        /// It keeps its parent so checkbox changes reach the exclusion list.
        /// </summary>
        private class ConnectionType : NSObject
        {
            private readonly string key;
            private readonly string name;

            public string Key
            {
                get { return key; }
            }

            [Export("name")]
            public string Name => name;


            private NSImage icon;

            [Export("icon")]
            public NSImage Icon
            {
                get { return icon; }
                set
                {
                    // Explicit change notifications let bound views refresh when the icon is set
                    // in code.
                    WillChangeValue("icon");
                    icon = value;
                    DidChangeValue("icon");
                }
            }

            /// <summary>
            /// Nullable, but both constructors assign it, so include.Value cannot be reached unset.
            /// </summary>
            private bool? include;
            private readonly DataSourceSettingsTypeAvailabilityViewController parent;

            [Export("isIncluded")]
            public bool Include
            {
                get { return include.Value; }
                set
                {
                    // Notifying observers means a change from SelectAll also updates the bound
                    // checkbox. The parent is then told to add or remove Key from excluded.
                    WillChangeValue("isIncluded");
                    include = value;
                    DidChangeValue("isIncluded");

                    parent.UpdateExcluded(Key, include.Value);
                }
            }

            #region Constructors

            public ConnectionType(IConnectionTypeDescriptor Descriptor, bool Include, DataSourceSettingsTypeAvailabilityViewController Parent)
            {
                // Connection descriptors are keyed by TypeID; the same ID is checked against
                // excluded when the row is built.
                key = Descriptor.TypeID;
                name = Descriptor.Name;
                icon = Descriptor.DefaultSmallImage.ToNSImage();
                include = Include;
                parent = Parent;
            }

            public ConnectionType(SessionTool Tool, bool Include, DataSourceSettingsTypeAvailabilityViewController Parent)
            {
                name = Tool.Name;
                // Tools are keyed by ID, so tool IDs and type IDs share the one exclusion list.
                key = Tool.ID;
                icon = Tool.SmallImage.ToNSImage();
                include = Include;
                parent = Parent;
            }

            #endregion
        }

        /// <summary>
        /// Node of the category tree, exporting name, children, leaf and childrenCount for
        /// key-value access. Category and ItemType decide which branch of OnFilterChanged fills the
        /// list.
        /// </summary>
        private class BaseItem : NSObject
        {
            private readonly ConnectionCategory category;
            private readonly bool leaf;
            private readonly string name;
            private readonly ItemTypeEnum type;
            private readonly NSMutableArray children = new NSMutableArray();

            #region Constructors

            public BaseItem(ItemTypeEnum Type, string Name, ConnectionCategory Category, NSMutableArray Children)
            {
                // Replaces the default empty array with the caller's array, and the reference is
                // shared. Leaf constructors keep the empty default, so their ChildrenCount is 0.
                children = Children;
                category = Category;
                name = Name;
                leaf = false;
                type = Type;
            }

            public BaseItem(ItemTypeEnum Type, string Name, ConnectionCategory Category)
            {
                category = Category;
                name = Name;
                leaf = true;
                type = Type;
            }

            public BaseItem(ItemTypeEnum Type, string Name)
            {
                // Items built this way have no category; OnFilterChanged routes them by item type
                // alone.
                category = ConnectionCategory.Null;
                name = Name;
                leaf = true;
                type = Type;
            }

            #endregion

            #region Accessor

            public ItemTypeEnum ItemType => type;

            public ConnectionCategory Category => category;

            [Export("name")]
            public string Name => name;

            [Export("children")]
            public NSArray Children => children;

            [Export("leaf")]
            public bool Leaf => leaf;

            [Export("childrenCount")]
            public nuint ChildrenCount => children.Count;

            #endregion
        }
    }
}
