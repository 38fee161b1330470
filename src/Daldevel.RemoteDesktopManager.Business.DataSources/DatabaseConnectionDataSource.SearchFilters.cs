/*
 * Finds this data source's connections that match a multi-vault search item, and gives a
 * configured data source a new repository ID. The search runs a chain of branches over the item's
 * filter flags. A name flag wins outright, then group flags are checked, then URL flags, then
 * connection type, and a last branch adds matches flag by flag. Each text test lowercases both
 * sides and appends matches to one list in the order of the Connections collection. The upgrade
 * method changes the options held by OptionManager, saves them, switches the repository, and then
 * refreshes the main window and the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Daldevel.NativeHelper;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Sparkle;
using Newtonsoft.Json;
using Daldevel.DatabaseUpgrade;
using IO = System.IO;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
    {
        /// <summary>
        /// Returns a new list built from Connections. A null Value, or a null Name, Group or Url on
        /// a connection that is tested, throws when ToLower is called on it. When no branch adds
        /// anything, the list comes back empty.
        /// </summary>
        public List<Connection> AllFilterPossibilities(MultiVaultSearchItemData searchItemData)
        {
            // A plain list, not a set, so a connection matched by two queries is held twice.
            List<Connection> results = new List<Connection>();

            // Name takes precedence over every other flag. When it is present, group, URL and type
            // flags are ignored and only exact names match, e.g. value "Web01" matches a
            // connection named "web01" but not "web01-b".
            if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.Name))
            {
                results.AddRange(Connections.Where(connection => connection.Name.ToLower() == searchItemData.Value.ToLower()));
            }
            else
            {
                // A plain substring test on the group, e.g. value "prod" matches group
                // "Servers/Production" once both are lowercased.
                if (
                    searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupIcompleteWords)
                    && !searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.Group)
                    && !searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupStartsWith)
                    && !searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupEndsWith)
                    && !searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.Name)
                )
                {
                    // Group partial, no other options selected.
                    results.AddRange(Connections.Where(connection => connection.Group.ToLower().Contains(searchItemData.Value.ToLower())));
                }
                else
                {
                    // Reached with at least one group flag that is not the lone partial-word case
                    // above, so here GroupIcompleteWords arrives only together with Group,
                    // GroupStartsWith or GroupEndsWith. URL and type flags are then ignored.
                    if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.Group) || searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupStartsWith) || searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupEndsWith) || searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupIcompleteWords))
                    {
                        // Group complete with options.
                        if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupStartsWith) && searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupEndsWith))
                        {
                            // Group starts with and ends with selected.
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower().StartsWith(searchItemData.Value.ToLower())));
                            // The two queries run separately, so a group that both starts and ends
                            // with the value is appended twice, e.g. value "lab" against group
                            // "lab/test/lab".
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower().EndsWith(searchItemData.Value.ToLower())));
                        }
                        else if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupStartsWith))
                        {
                            // Only group starts with selected.
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower().StartsWith(searchItemData.Value.ToLower())));
                        }
                        else if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupEndsWith))
                        {
                            // Only group ends with selected.
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower().EndsWith(searchItemData.Value.ToLower())));
                        }
                        else if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupIcompleteWords))
                        {
                            // Only is partial words selected.
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower().Contains(searchItemData.Value.ToLower())));
                        }
                        else
                        {
                            // Only Group selected.
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower() == searchItemData.Value.ToLower()));
                        }
                    }
                    else if (
                        searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.Url)
                        && !searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlStartsWith)
                        && !searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlEndsWith)
                        && !searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlIcompleteWords)
                    )
                    {
                        // Url partial and no other options.
                        results.AddRange(Connections.Where(connection => connection.Url.ToLower().Contains(searchItemData.Value.ToLower())));
                    }
                    else if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.Url) || searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlStartsWith) || searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlEndsWith) || searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlIcompleteWords))
                    {
                        // Url complete with options.
                        if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlStartsWith) && searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlEndsWith))
                        {
                            // Url starts with and ends with selected.
                            results.AddRange(Connections.Where(connection => connection.Url.ToLower().StartsWith(searchItemData.Value.ToLower())));
                            // URL filters are consulted only when no group flag is set, since the
                            // group branch takes any of them. As with groups, a URL matching both
                            // the prefix and the suffix test appears twice in results.
                            results.AddRange(Connections.Where(connection => connection.Url.ToLower().EndsWith(searchItemData.Value.ToLower())));
                        }
                        else if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlStartsWith))
                        {
                            // Only Url starts with selected.
                            results.AddRange(Connections.Where(connection => connection.Url.ToLower().StartsWith(searchItemData.Value.ToLower())));
                        }
                        else if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlEndsWith))
                        {
                            // Only Url ends with selected.
                            results.AddRange(Connections.Where(connection => connection.Url.ToLower().EndsWith(searchItemData.Value.ToLower())));
                        }
                        else if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlIcompleteWords))
                        {
                            // Only is partial words selected.
                            results.AddRange(Connections.Where(connection => connection.Url.ToLower().Contains(searchItemData.Value.ToLower())));
                        }
                        else
                        {
                            // Only Url selected.
                            results.AddRange(Connections.Where(connection => connection.Url.ToLower() == searchItemData.Value.ToLower()));
                        }
                    }
                    else if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.ConnectionType))
                    {
                        // connection type filter; user combo item as selection
                        ConnectionType type = (ConnectionType)searchItemData.ValueItem;
                        // The cast on the line above throws if ValueItem holds something that
                        // cannot be cast to ConnectionType. This branch is reached only when no
                        // name, group or URL flag is set.
                        results.AddRange(Connections.Where(connection => connection.ConnectionType == type));
                    }
                    else
                    {
                        // From here each flag adds its own matches independently, so a connection
                        // is appended once for every flag it satisfies.
                        if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.Group))
                        {
                            // Group is a substring test here, and the exact-equality test for the
                            // same flag follows further down, so a group equal to the value is
                            // added by both.
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower().Contains(searchItemData.Value.ToLower())));
                        }

                        if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupStartsWith))
                        {
                            // Prefix test, lowercased, e.g. value "dev" matches group "Dev/Web".
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower().StartsWith(searchItemData.Value.ToLower())));
                        }

                        if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupEndsWith))
                        {
                            // Suffix test, lowercased, e.g. value "web" matches group "Dev/Web".
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower().EndsWith(searchItemData.Value.ToLower())));
                        }

                        if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.GroupIcompleteWords))
                        {
                            // The same substring test as for the Group flag above, so with both
                            // flags set each matching connection is added twice.
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower().Contains(searchItemData.Value.ToLower())));
                        }

                        if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.Url))
                        {
                            // Url is also a substring test here, paired with the exact test at the
                            // end of this branch.
                            results.AddRange(Connections.Where(connection => connection.Url.ToLower().Contains(searchItemData.Value.ToLower())));
                        }

                        if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlStartsWith))
                        {
                            results.AddRange(Connections.Where(connection => connection.Url.ToLower().StartsWith(searchItemData.Value.ToLower())));
                        }

                        if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlEndsWith))
                        {
                            // Suffix test on the URL, lowercased on both sides.
                            results.AddRange(Connections.Where(connection => connection.Url.ToLower().EndsWith(searchItemData.Value.ToLower())));
                        }

                        if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.UrlIcompleteWords))
                        {
                            // The same substring test as for the Url flag above, so with both
                            // flags set a match is appended twice.
                            results.AddRange(Connections.Where(connection => connection.Url.ToLower().Contains(searchItemData.Value.ToLower())));
                        }

                        // Contains receives the single combined value Group | Url. When it reports
                        // true, only connections whose group and URL both equal the value exactly
                        // are added, and the two single-flag exact tests below are skipped.
                        if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.Group | MultiVaultFilterPossibilities.Url))
                        {
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower() == searchItemData.Value.ToLower() && connection.Url.ToLower() == searchItemData.Value.ToLower()));
                        }
                        else if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.Group))
                        {
                            // Exact group match, e.g. value "servers" matches "Servers" but not
                            // "Servers/Web".
                            results.AddRange(Connections.Where(connection => connection.Group.ToLower() == searchItemData.Value.ToLower()));
                        }
                        else if (searchItemData.FilterPossibilities.Contains(MultiVaultFilterPossibilities.Url))
                        {
                            // Exact URL match after lowercasing both sides.
                            results.AddRange(Connections.Where(connection => connection.Url.ToLower() == searchItemData.Value.ToLower()));
                        }
                    }
                }
            }

            // Within each query, matches keep their Connections order, and the queries are
            // appended one after another. No sorting or de-duplication is done.
            return results;
        }
        /// <summary>
        /// Gives the data source with the given ID a newly generated repository ID, persists the
        /// options and switches to that repository. The lookup goes over the options list, so the
        /// entry changed need not be this instance.
        /// </summary>
        public void UpgradeRepository(Guid id)
        {
            // A fresh GUID on every call, so each call moves the data source to yet another
            // repository ID.
            Guid repositoryID = Guid.NewGuid();
            // FirstOrDefault takes the first entry whose ID equals id, so later entries with the
            // same ID are left untouched.
            BaseConnectionDataSource ds = OptionManager.Options.DataSourceList.FirstOrDefault(dataSource => dataSource.ID == id);
            // An unknown ID returns before anything is saved, switched or refreshed.
            if (ds == null)
                return;

            // Stored as the GUID's default string form: 32 hex digits in hyphenated groups.
            ds.RepositoryID = repositoryID.ToString();

            // Options are saved before the repository change, so the stored setting already holds
            // the new ID when ChangeRepository runs.
            OptionManager.SaveOptions(true);
            // ChangeRepository receives the same GUID that was stored as a string above.
            bool result = RepositoryManager.ChangeRepository(repositoryID);
            // The repository list is refreshed after the switch, and the view after that.
            Kernel.UIService.FrmMain.RefreshRepositories();
            Kernel.UIService.RefreshView();
        }
    }
}
