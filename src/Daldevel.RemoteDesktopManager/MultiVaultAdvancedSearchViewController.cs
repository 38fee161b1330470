using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("MultiVaultAdvancedSearchViewController")]
    public class MultiVaultAdvancedSearchViewController : BaseViewController, IAdvancedSearch
    {
        private readonly List<MultiVaultsearchFieldViewController> _searchFields = new List<MultiVaultsearchFieldViewController>();
        private readonly ConnectionListViewController _resultsViewController = new ConnectionListViewController();
        private readonly MultiVaultAdvancedSearchWindowController _windowController;
        private MultiVaultSearchItemParameters _searchParameters = new MultiVaultSearchItemParameters();
        private bool _includePrivateVault;

        #region Constructors

        public MultiVaultAdvancedSearchViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public MultiVaultAdvancedSearchViewController(NSCoder coder) : base(coder) { }

        public MultiVaultAdvancedSearchViewController(MultiVaultAdvancedSearchWindowController windowController)
            : base("MultiVaultAdvancedSearchView", NSBundle.MainBundle)
        {
            _windowController = windowController;
        }

        #endregion

        #region Outlets

        [Outlet]
        private NSView vwSearchFields { get; set; }

        [Outlet]
        private NSView vwResults { get; set; }

        #endregion

        #region Properties

        public new MultiVaultAdvancedSearchView View => (MultiVaultAdvancedSearchView)base.View;

        /// <summary>The user's private vault is searched too.</summary>
        [Export("includePrivateVault")]
        public bool IncludePrivateVault
        {
            get { return _includePrivateVault; }
            set
            {
                WillChangeValue("includePrivateVault");
                _includePrivateVault = value;
                DidChangeValue("includePrivateVault");
                SaveSearchItemParametersModified();
            }
        }

        /// <summary>The criteria of the last change, as the search sends them.</summary>
        public MultiVaultSearchItemParameters SearchParameters
        {
            get { return _searchParameters; }
        }

        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            if (vwResults != null)
            {
                _resultsViewController.View.Frame = vwResults.Bounds;
                _resultsViewController.View.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
                vwResults.AddSubview(_resultsViewController.View);
            }

            AddSearchField(SearchItemType.ConnectionType);
        }

        #region Criteria

        [Action("butAddSearchFieldClick:")]
        private void AddSearchFieldClick(NSObject sender)
        {
            AddSearchField(SearchItemType.None);
        }

        [Action("butRemoveSearchFieldClick:")]
        private void RemoveSearchFieldClick(NSObject sender)
        {
            if (_searchFields.Count > 1)
            {
                RemoveSearchField(_searchFields[_searchFields.Count - 1]);
            }
        }

        /// <summary>Adds a criterion of the given kind at the end of the list.</summary>
        public MultiVaultsearchFieldViewController AddSearchField(SearchItemType searchItemType)
        {
            var field = new MultiVaultsearchFieldViewController(this, searchItemType);
            _searchFields.Add(field);
            if (vwSearchFields != null)
            {
                vwSearchFields.AddSubview(field.View);
                LayoutSearchFields();
            }

            SaveSearchItemParametersModified();
            return field;
        }

        /// <summary>Takes a criterion out of the list.</summary>
        public void RemoveSearchField(MultiVaultsearchFieldViewController field)
        {
            if (field == null || !_searchFields.Remove(field))
            {
                return;
            }

            field.View.RemoveFromSuperview();
            LayoutSearchFields();
            SaveSearchItemParametersModified();
        }

        /// <summary>Lays the criteria one under the other, from the top of their area, each as wide as the area.</summary>
        private void LayoutSearchFields()
        {
            if (vwSearchFields == null)
            {
                return;
            }

            var width = vwSearchFields.Bounds.Width;
            var top = vwSearchFields.Bounds.Height;
            foreach (var field in _searchFields)
            {
                var height = field.View.Frame.Height;
                top -= height;
                field.View.Frame = new CoreGraphics.CGRect(0, top, width, height);
                field.View.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;
            }
        }

        /// <summary>Shows the criteria again with the values of the current data source (another data source is open).</summary>
        public void RefreshSearchFields()
        {
            foreach (var field in _searchFields)
            {
                field.RefreshSearchField();
            }
        }

        /// <summary>Keeps the criteria as they are now, for the next search.</summary>
        public void SaveSearchItemParametersModified()
        {
            var parameters = new MultiVaultSearchItemParameters { IncludePrivateVault = _includePrivateVault };
            parameters.Data.AddRange(_searchFields.Select(f => f.GetFieldData()).Where(d => d != null && d.SearchItemType != SearchItemType.None));
            _searchParameters = parameters;
        }

        #endregion

        #region Search

        [Action("butSearchClick:")]
        private void SearchClick(NSObject sender)
        {
            Search();
        }

        /// <summary>Searches the vaults the user may see with the criteria, and lists the entries found.</summary>
        public void Search()
        {
            SaveSearchItemParametersModified();

            var dataSource = Kernel.ConnectionService.DataSource;
            if (dataSource == null)
            {
                _resultsViewController.LoadConnections(new Connection[0]);
                return;
            }

            var repositories = RepositoryManager.Repositories;
            var vaultIDs = (repositories ?? Enumerable.Empty<Business.Entities.RepositoryEntity>())
                .Where(r => !OfflineManager.IsOffline || r.IsAllowedOffline)
                .Select(r => r.ID)
                .ToArray();

            var connections = dataSource.GetConnectionsWithMultiVaultFilter(vaultIDs, _searchParameters) ?? new Connection[0];
            _resultsViewController.LoadConnections(connections);
        }

        #endregion
    }
}
