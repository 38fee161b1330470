using System;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("MultiVaultsearchFieldView")]
    public class MultiVaultsearchFieldView : BaseView
    {
        public MultiVaultsearchFieldView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public MultiVaultsearchFieldView(NSCoder coder) : base(coder) { }
    }

    [Register("MultiVaultsearchFieldViewController")]
    public class MultiVaultsearchFieldViewController : BaseSearchFieldViewController
    {
        /// <summary>The criteria the search across vaults knows (the columns its query filters on).</summary>
        private static readonly SearchItemType[] SupportedSearchItems =
        {
            SearchItemType.None,
            SearchItemType.ConnectionType,
            SearchItemType.Creation,
            SearchItemType.Update,
            SearchItemType.MetaDataTag,
        };

        private MultiVaultSearchItemViewController _selectedMultiVaultItemView;
        private SearchItemViewController _selectedTextItemView;

        #region Constructors

        public MultiVaultsearchFieldViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public MultiVaultsearchFieldViewController(NSCoder coder) : base(coder) { }

        public MultiVaultsearchFieldViewController(IAdvancedSearch parentController, SearchItemType defaultSelectedValue = SearchItemType.None)
            : base(parentController, "MultiVaultsearchFieldView", NSBundle.MainBundle)
        {
            selectedSearchItem = defaultSelectedValue;
        }

        #endregion

        [Outlet]
        private NSView searchItemView { get; set; }

        public new MultiVaultsearchFieldView View => (MultiVaultsearchFieldView)base.View;

        public override NSArray SearchItemTypes
        {
            get
            {
                if (searchItemTypes == null)
                {
                    searchItemTypes = UIHelper.GetEnumValues(SupportedSearchItems[0], SupportedSearchItems.Skip(1).ToArray());
                }

                return searchItemTypes;
            }
        }

        /// <summary>The criterion as the user set it; null when no kind is picked.</summary>
        public MultiVaultSearchItemData GetFieldData()
        {
            Core.ISearchData data = null;
            if (_selectedMultiVaultItemView != null)
            {
                data = _selectedMultiVaultItemView.SaveDataFromControls();
            }
            else if (_selectedTextItemView != null)
            {
                data = _selectedTextItemView.SaveDataFromControls();
            }

            var item = data as MultiVaultSearchItemData;
            if (item == null)
            {
                return null;
            }

            item.SearchItemType = selectedSearchItem;
            return item;
        }

        protected override void DisplaySearchFields()
        {
            RemoveOldSearchFields();

            NSViewController itemView = null;
            switch (selectedSearchItem)
            {
                case SearchItemType.ConnectionType:
                    var types = ConnectionTypeManager.Descriptors.Select(d => d.ConnectionType).Distinct().ToArray();
                    if (types.Length > 0)
                    {
                        _selectedMultiVaultItemView = new MultiVaultSearchItemComboEnumViewController(types, types[0], this);
                        itemView = _selectedMultiVaultItemView;
                    }
                    break;
                case SearchItemType.Update:
                    _selectedMultiVaultItemView = new MultiVaultSearchItemDateTimeViewController(this);
                    itemView = _selectedMultiVaultItemView;
                    break;
                case SearchItemType.Creation:
                case SearchItemType.MetaDataTag:
                    _selectedTextItemView = new SearchItemTextViewController(this, SearchItemText.Contains);
                    itemView = _selectedTextItemView;
                    break;
            }

            if (itemView == null || searchItemView == null)
            {
                return;
            }

            itemView.View.TranslatesAutoresizingMaskIntoConstraints = false;
            searchItemView.AddSubview(itemView.View);
            searchItemConstraints = new[]
            {
                NSLayoutConstraint.Create(itemView.View, NSLayoutAttribute.Left, NSLayoutRelation.Equal, searchItemView, NSLayoutAttribute.Left, 1, 0),
                NSLayoutConstraint.Create(itemView.View, NSLayoutAttribute.Top, NSLayoutRelation.Equal, searchItemView, NSLayoutAttribute.Top, 1, 0),
                NSLayoutConstraint.Create(itemView.View, NSLayoutAttribute.Right, NSLayoutRelation.Equal, searchItemView, NSLayoutAttribute.Right, 1, 0),
                NSLayoutConstraint.Create(itemView.View, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, searchItemView, NSLayoutAttribute.Bottom, 1, 0),
            };
            searchItemView.AddConstraints(searchItemConstraints);
        }

        private void RemoveOldSearchFields()
        {
            _selectedMultiVaultItemView = null;
            _selectedTextItemView = null;

            if (searchItemView == null)
            {
                return;
            }

            if (searchItemConstraints != null && searchItemConstraints.Length > 0)
            {
                searchItemView.RemoveConstraints(searchItemConstraints);
                searchItemConstraints = null;
            }

            foreach (var view in searchItemView.Subviews)
            {
                view.RemoveFromSuperview();
            }
        }
    }
}
