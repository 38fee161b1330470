/*
 * Builds the dashboard page for a smart folder entry, with a tab of matching entries and a tab
 * with an overview. AwakeFromNib embeds the action panel, configures the entry list, registers
 * both tabs and then restores the saved tab through LoadOptions. When the entries tab is shown,
 * ChangeConnectionsView asks GetConnectionForSearch to filter the loaded connections. That filter
 * uses the folder's name pattern, where quote characters choose between AND and OR matching, and
 * then its space-separated tags. SaveOptions writes the selected tab back to the same option that
 * LoadOptions reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Managers.OptionManager;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DashboardSmartFolderViewController")]
    public partial class DashboardSmartFolderViewController : BaseDashboardViewController
    {
        /// <summary>
        /// Created once per controller and embedded into cvActionPanelContainer during
        /// AwakeFromNib, so its view is only usable after the nib has loaded.
        /// </summary>
        private readonly ActionPanelViewController _actionPanelViewController = new ActionPanelViewController();
        /// <summary>
        /// Shown as the first tab page; its flags are set in AwakeFromNib before the tab is added,
        /// and its content is replaced each time ChangeConnectionsView runs.
        /// </summary>
        private readonly ConnectionListViewController _connectionListViewController = new ConnectionListViewController();

        public DashboardSmartFolderViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DashboardSmartFolderViewController(NSCoder coder) : base(coder)
        {
        }

        public DashboardSmartFolderViewController() : base("DashboardSmartFolderViewController")
        {
        }

        /// <summary>
        /// Shared by every instance; each match is either a run of characters that are neither
        /// quotes nor whitespace, or a double-quoted segment, taken lazily one token at a time.
        /// </summary>
        static readonly Regex _parseTags = new Regex(@"([^""\s]+|""([^""]+)?"")+?");

        public new DashboardSmartFolderView View => (DashboardSmartFolderView)base.View;

        public override void AwakeFromNib()
        {
            splitView.Delegate = new CustomSplitView(this);
            View.PreventDrawingWithSubViews = false;
            View.BackgroundColour = NSColor.WindowBackground;
            rightBox.FillColor = Client.ColorConstants.DashboardDarkBackground;
            tabView.TranslatesAutoresizingMaskIntoConstraints = false;

            // The action panel is added and constrained before the menu items are added to it at
            // the lines that follow.
            cvActionPanelContainer.AddSubview(_actionPanelViewController.View);
            _actionPanelViewController.View.ResetConstraintsForEmbedding(cvActionPanelContainer);
            boxActions.CreateRdmBoxWithoutTitle();

            _connectionListViewController.ShowSubConnectionParentName = true;
            _connectionListViewController.AllowGroups = true;
            _connectionListViewController.AllowCredentials = true;
            _connectionListViewController.BorderType = NSBorderType.BezelBorder;

            _actionPanelViewController.Add(MainWindowManager.MainWindowController.MainMenuManager.EditMenuManager.MnuAddEntry);
            _actionPanelViewController.Add(MainWindowManager.MainWindowController.MainMenuManager.EditMenuManager.MnuProperties);

            // The index of each AddTabPage call is the tab index stored in options, so the entries
            // tab is 0 and the overview tab is 1; the callbacks load each page's content when it
            // is shown.
            tabView.AddTabPage(_connectionListViewController.View, UIResources.gbEntries, Resources.NavAllTemplate, ColorConstants.DashboardBoxBorder, null, () => ChangeConnectionsView(), null);
            tabView.AddTabPage(overviewPanelView, UIResources.gbOverview, Resources.DescriptionTemplate, ColorConstants.DashboardBoxBorder, null, () => LoadConnectionOverview(true), null);

            tabView.RefreshButtons();

            // Must run after both tabs are added, because it clamps the saved index against
            // tabView.TabCount.
            LoadOptions();

            base.AwakeFromNib();
        }

        public void LoadOptions()
        {
            // Places the divider 175 points past its minimum position, so the left pane opens at a
            // fixed width and not at a saved one.
            splitView.SetPositionOfDivider(splitView.MinPositionOfDivider(0) + 175, 0);

            var selected = OptionExtension.DashboardSmartFolderSelectedTab;

            // A saved index outside the current tabs falls back to the first tab; for example, a
            // stored 3 with two tabs becomes 0.
            if (OptionExtension.DashboardSmartFolderSelectedTab >= tabView.TabCount || selected < 0)
            {
                selected = 0;
            }

            tabView.SelectedTab = selected;
        }

        public override void SaveOptions()
        {
            OptionExtension.DashboardSmartFolderSelectedTab = tabView.SelectedTab;
        }

        public override void ViewWillAppear()
        {
            tabView.RefreshButtons();
        }

        protected override void ConnectionDidChange()
        {
            // Only reloads while a smart folder is the current selection, so other entry types do
            // not rebuild these tabs.
            if (IsSmartFolderSelected)
            {
                tabView.ReloadSelectedTab();
                tabView.RefreshButtons();
            }

            base.ConnectionDidChange();
        }

        /// <summary>
        /// Returns the entries whose lower-cased names match NameToSearch and whose keywords
        /// contain at least one word of TagsToSearch. With both empty it returns every entry, and
        /// ShowSubConnections decides whether sub-connections are included.
        /// </summary>
        private Connection[] GetConnectionForSearch(Connection folder)
        {
            List<Connection> entries;
            
            if (folder.SmartFolder.ShowSubConnections)
            {
                entries = ConnectionManager.ConnectionWithSubConnections.ToList();
            }
            else
            {
                entries = ConnectionManager.Connections.ToList();
            }

            if (string.IsNullOrEmpty(folder.SmartFolder.NameToSearch) && string.IsNullOrEmpty(folder.SmartFolder.TagsToSearch))
            {
                return entries.ToArray();
            }

            var connections = new List<Connection>();

            if (!string.IsNullOrEmpty(folder.SmartFolder.NameToSearch))
            {
                // Lower-casing here and on each name makes the name match case-insensitive.
                var search = folder.SmartFolder.NameToSearch.ToLowerInvariant();
                search = search.Trim().ReduceWhitespace();

                var temp = entries.ToList();

                // Check if string was surrounded by quotes (Search for Name : foo bar : exactly that only)
                if (search.Contains("\"") || search.Contains("'"))
                {
                    // Fine one is empty because it starts or finish with quote. Filtering can be heavily tweaked.
                    var r = _parseTags.Split(search);
                    // Pieces are trimmed but not removed, so empty strings produced around quotes
                    // stay in the array and keep their positions.
                    var withoutEmpty = r.Select(z => z.Trim()).ToArray();

                    if (withoutEmpty.Length == 0)
                    {
                        return null;
                    }
                    
                    var matches = _parseTags.Matches(search).Cast<Match>().Select(z => z.Value.Trim()).ToArray();

                    // Starts at 1 because each step compares piece i with piece i-1. The first
                    // step that runs while the list is empty seeds it from all entries, and the
                    // later steps narrow or widen that result.
                    for (var i = 1; i < withoutEmpty.Length; i++)
                    {
                        // Must be exactly
                        if (matches.Length < i)
                        {
                            if (connections.Count == 0)
                            {
                                connections = temp.Where(z => z.Name.ToLowerInvariant().Contains(withoutEmpty[i])
                        && z.Name.ToLowerInvariant().Contains(withoutEmpty[i - 1])).ToList();
                            }
                            else
                            {
                                connections = connections.Where(z => z.Name.ToLowerInvariant().Contains(withoutEmpty[i])).ToList();
                            }
                        }
                        else if (matches[i - 1] == "\"")
                        {
                            // A lone double quote token means both neighbouring pieces must occur
                            // in the name.
                            if (connections.Count == 0)
                            {
                                connections = temp.Where((z) => z.Name.ToLowerInvariant().Contains(withoutEmpty[i])
                        && z.Name.ToLowerInvariant().Contains(withoutEmpty[i - 1])).ToList();
                            }
                            else
                            {
                                connections = connections.Where(z => z.Name.ToLowerInvariant().Contains(withoutEmpty[i])).ToList();
                            }
                        }
                        else if (matches[i - 1] == "'")
                        {
                            // A lone single quote token means either piece may occur, which gives
                            // OR matching.
                            if (connections.Count == 0)
                            {
                                connections = temp.Where(z => z.Name.ToLowerInvariant().Contains(withoutEmpty[i])
                        || z.Name.ToLowerInvariant().Contains(withoutEmpty[i - 1])).ToList();
                            }
                            else
                            {
                                // Towil give unexpected result but unlikely case. Make complex change to be able to combine.
                                var tempConnections = connections.ToDictionary(x => x.ID);
                                foreach (var connection in temp.Where(z => z.Name.ToLowerInvariant().Contains(withoutEmpty[i])))
                                {
                                    tempConnections[connection.ID] = connection;
                                }

                                connections = tempConnections.Values.ToList();
                            }
                        }
                    }
                }
                else
                {
                    // Without quotes, the whole normalised string must appear as one substring of
                    // the name.
                    connections = temp.Where(z => z.Name.ToLowerInvariant().Contains(search)).ToList();
                }
            }

            if (string.IsNullOrEmpty(folder.SmartFolder.NameToSearch))
            {
                // When no name is given, tag filtering starts from every loaded entry.
                connections = entries.ToList();
            }


            if (!string.IsNullOrEmpty(folder.SmartFolder.TagsToSearch))
            {
                // Tags are split on single spaces, and a connection is kept if its keywords
                // contain any one of them.
                var tags = folder.SmartFolder.TagsToSearch.Trim().Split(' ').Select(x => x.Trim()).ToArray();
                var tempConnections = new List<Connection>();

                foreach (var connection in connections)
                {
                    foreach (var tag in tags)
                    {
                        if (connection.MetaInformation.Keywords.Contains(tag))
                        {
                            tempConnections.Add(connection);
                            // Breaking after the first matching tag keeps a connection from being
                            // added once per matching tag.
                            break;
                        }
                    }
                }

                connections = tempConnections;
            }

            return connections.ToArray();
        }

        private void ChangeConnectionsView()
        {
            Connection[] connections = null;

            var searchMode = ConnectionModel.Connection.SmartFolder.SmartFolderSearchMode;

            // Only the InSmartFolderOnly mode builds a filtered list; in any other mode
            // connections stays null when it is passed to LoadConnections.
            if (searchMode == SmartFolderSearchMode.InSmartFolderOnly)
            {
                connections = GetConnectionForSearch(ConnectionModel.Connection);
            }

            _connectionListViewController.LoadedGroup = ConnectionModel.Connection.Group;
            // Mirrors the folder setting so the list shows sub-connections only when the search
            // included them.
            _connectionListViewController.IgnoreSubConnection = !ConnectionModel.Connection.SmartFolder.ShowSubConnections;

            _connectionListViewController.LoadConnections(connections);
        }

        private class CustomSplitView : NSSplitViewDelegate
        {
            private readonly DashboardSmartFolderViewController _controller;

            public CustomSplitView(DashboardSmartFolderViewController controller)
            {
                _controller = controller;
            }

            public override bool ShouldAdjustSize(NSSplitView splitView, NSView view)
            {
                // Returns false only for the actions pane, so it keeps its width while the split
                // view is resized and the other panes take up the change.
                return view != _controller.svActionsPane;
            }
        }
    }
}
