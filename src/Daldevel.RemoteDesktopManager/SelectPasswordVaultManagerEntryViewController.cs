/*
 * Shows password vault manager entries as a filterable folder tree and lets the user pick one
 * entry, whose ID is the result. Reload builds a tree of SelectablePVMEntry nodes under one root,
 * creating folder nodes from the backslash-separated directory part of each entry name, then gives
 * it to the tree controller. The tree controller sorts the nodes by their exported "text" and
 * "count" keys. Watching the controller's selection keeps HasValidSelection current, and the
 * dialog's OK button is bound to that value. Setting Filter rebuilds the tree fully expanded, and
 * double-clicking an entry closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;
using Client;
using Resources = Daldevel.RemoteDesktopManager.Properties.Resources;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectPasswordVaultManagerEntryViewController")]
    public class SelectPasswordVaultManagerEntryViewController : BaseViewController
    {
        private readonly NSButton butCollapseAll = new NSButton();
        private readonly NSButton butExpandAll = new NSButton();

        private readonly ObservingHandler handler = new ObservingHandler();
        private bool hasValidSelection;
        private string privateFilter;

        public SelectPasswordVaultManagerEntryViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SelectPasswordVaultManagerEntryViewController(NSCoder coder) : base(coder)
        {
        }

        public SelectPasswordVaultManagerEntryViewController() : base(nameof(SelectPasswordVaultManagerEntryViewController), NSBundle.MainBundle)
        {
        }

        [Outlet] private HeaderView hvHeaderView { get; set; }

        [Outlet] private NSOutlineView ovEntries { get; set; }

        [Outlet] private NSTreeController tcEntries { get; set; }

        [Action("butRefreshClick:")]
        private void ButRefreshClick(NSObject sender)
        {
            // Keeps the current filter: with an active filter every folder is expanded so matches
            // stay visible, otherwise only the root row is opened.
            Reload(!string.IsNullOrEmpty(Filter));
        }

        /// <summary>
        /// Each outlet is disposed and then nulled, so a second call finds nothing to release.
        /// </summary>
        private void Unload()
        {
            if (hvHeaderView != null)
            {
                hvHeaderView.Dispose();
                hvHeaderView = null;
            }

            if (tcEntries != null)
            {
                tcEntries.Dispose();
                tcEntries = null;
            }

            if (ovEntries != null)
            {
                ovEntries.Dispose();
                ovEntries = null;
            }
        }

        /// <summary>
        /// The expand and collapse buttons are handed to the dialog host rather than placed in this
        /// view.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls => new [] {butExpandAll, butCollapseAll};

        [Export("filter")]
        public string Filter
        {
            get => privateFilter;
            set
            {
                // The change notifications let anything bound to "filter" see the new value;
                // Reload then rebuilds with its default of full expansion.
                WillChangeValue(nameof(Filter));
                privateFilter = value;
                DidChangeValue(nameof(Filter));
                Reload();
            }
        }

        [Export("hasValidSelection")]
        public bool HasValidSelection
        {
            get => hasValidSelection;
            set
            {
                // These notifications re-evaluate the OK button's "enabled" binding set up in
                // AwakeFromNib.
                WillChangeValue("hasValidSelection");
                hasValidSelection = value;
                DidChangeValue("hasValidSelection");
            }
        }

        /// <summary>
        /// Only the first selected node counts; folder nodes carry no entry info, so selecting a
        /// folder gives null here.
        /// </summary>
        public string Uuid => tcEntries.SelectedObjects != null ? tcEntries.SelectedObjects.Cast<SelectablePVMEntry>().ToArray().FirstOrDefault()?.Uuid : null;

        public SelectPasswordVaultManagerEntryView View => (SelectPasswordVaultManagerEntryView)base.View;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            hvHeaderView.Image = Resources.ApplicationVaultLarge;
            hvHeaderView.Title = UIResources.FrmSelectPasswordVaultManagerEntry_WizardTitle;

            butCollapseAll.Title = UIResources.butCollapseAll;
            butCollapseAll.BezelStyle = NSBezelStyle.SmallSquare;
            butCollapseAll.SetButtonType(NSButtonType.MomentaryLight);
            butCollapseAll.Activated += (object sender, EventArgs e) => Extensions.CollapseAll(ovEntries);

            butExpandAll.Title = UIResources.butExpandAll;
            butExpandAll.BezelStyle = NSBezelStyle.SmallSquare;
            butExpandAll.SetButtonType(NSButtonType.MomentaryLight);
            butExpandAll.Activated += (object sender, EventArgs e) => Extensions.ExpandAll(ovEntries);

            ovEntries.DoubleClick += ovEntries_DoubleClick;

            // The keys match the "text" and "count" exports of SelectablePVMEntry: nodes are
            // ordered by text, and ties are broken by number of children, fewest first.
            tcEntries.SortDescriptors = new[]
            {
                new NSSortDescriptor("text", true),
                new NSSortDescriptor(key: "count", ascending: true, selector: new ObjCRuntime.Selector("compare:")),
            };

            handler.StartObserving(tcEntries, "selectedObjects", NSKeyValueObservingOptions.New, (key, obj, change) =>
            {
                // Runs on every selection change, so OK is enabled only while an entry rather than
                // a folder is selected.
                HasValidSelection = !string.IsNullOrEmpty(Uuid);
            });

            if (DialogHost != null)
            {
                // The binding is made only when a dialog host exists.
                DialogHost.OKButton.Bind(new NSString("enabled"), this, "hasValidSelection", ObjectHelper.NSDictionaryEmpty);
            }

            // The first load opens just the root row.
            Reload(false);
        }

        SelectablePVMEntry FindOrAddSelectablePVMEntry(PVMManager.PVMInfo entry)
        {
            // Walks down from the root, reusing or creating one folder node per path part. For
            // example, a directory part "A\B" splits into "A" and "B": the method finds or adds
            // "A" under root, then "B" under "A", and returns "B". Names with no directory part
            // return the root. Matching compares Directory exactly, and entry nodes have no
            // directory, so they never match.
            SelectablePVMEntry parent = root;

            string parentName = FileManager.GetDirectoryName(entry.Name);

            if (!string.IsNullOrEmpty(parentName))
            {
                string[] parentNames = parentName.Split('\\');

                for (int i = 0; i < parentNames.Length; ++i)
                {
                    string parentNameElement = parentNames[i];

                    SelectablePVMEntry item = parent.Children.FirstOrDefault(e => e.Directory == parentNameElement);

                    if (item == null)
                    {
                        item = new SelectablePVMEntry(parentNameElement);
                        parent.AddChild(item);
                    }

                    parent = item;
                }
            }

            return parent;
        }
        
        private SelectablePVMEntry root;

        void Reload(bool expand = true)
        {
            // A new root is made on every call, so the previous tree is replaced rather than
            // merged.
            root = new SelectablePVMEntry(UIResources.lblList);

            foreach (PVMManager.PVMInfo info in PVMManager.GetEntries())
            {
                string name = PVMManager.Normalize(FileService.GetFileName(info.Name));

                // The match is case-insensitive and checks only the file-name part. Folders appear
                // only if some matching entry lies under them, because they are created on demand.
                if (!string.IsNullOrEmpty(Filter))
                {
                    if (!name.ToUpper().Contains(Filter.ToUpper()))
                    {
                        continue;
                    }
                }

                SelectablePVMEntry parent = FindOrAddSelectablePVMEntry(info);

                parent?.AddChild(new SelectablePVMEntry(info));
            }

            // The tree has one top-level object, so row 0 of the outline view is the root.
            tcEntries.Content = NSArray.FromNSObjects(root);

            if (expand)
            {
                Extensions.ExpandAll(ovEntries);
            }
            else
            {
                // Opens only the root, leaving the first level of folders collapsed.
                ovEntries.ExpandItem(ovEntries.ItemAtRow(0));
            }
        }

        void ovEntries_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking a folder does nothing here, because a folder has no ID.
            if (string.IsNullOrEmpty(Uuid))
            {
                return;
            }

            DialogHost?.Close(System.Windows.Forms.DialogResult.OK);
        }

        protected override void Dispose(bool disposing)
        {
            // Stops observing the tree controller before the base class releases the view.
            handler.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each node is either a folder, built from a directory name, or an entry, built from vault
        /// info; the constructor used decides which of the two fields is set.
        /// </summary>
        private class SelectablePVMEntry : NSObject
        {
            private static readonly NSImage PasswordImage = (NSImage)ImageResources.RibbonCredentialsSmall;
            private static readonly NSImage DirectoryImage = (NSImage)ImageResources.GroupFolderSmall;

            private readonly List<SelectablePVMEntry> children = new List<SelectablePVMEntry>();
            private readonly string directory;
            private readonly PVMManager.PVMInfo info;

            public SelectablePVMEntry(string directory)
            {
                this.directory = directory;
            }

            public SelectablePVMEntry(PVMManager.PVMInfo info)
            {
                this.info = info;
            }

            [Export("children")]
            public SelectablePVMEntry[] Children => children.ToArray();

            [Export("count")]
            public int Count => children.Count;

            public string Directory => directory;

            [Export("image")]
            public NSImage Image => info == null ? DirectoryImage : PasswordImage;

            [Export("leaf")]
            public bool IsLeaf => info != null;

            [Export("text")]
            public string Text
            {
                get
                {
                    if (info == null)
                    {
                        return directory;
                    }

                    // An entry's label is its normalised file name, followed by the user name in
                    // parentheses when one is set.
                    string name = PVMManager.Normalize(FileService.GetFileName(info.Name));

                    if (!string.IsNullOrEmpty(info.UserName))
                    {
                        name += $" ({info.UserName})";
                    }

                    return name;
                }
            }

            [Export("uuid")]
            public string Uuid => info?.ID;

            public void AddChild(SelectablePVMEntry child)
            {
                children.Add(child);
            }
        }
    }
}
