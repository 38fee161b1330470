/*
 * Base class for the search-criterion view controllers. It holds the parent field controller, lets
 * subclasses forward edits through ItemChanged, and chooses which data type gets saved. Its two
 * virtual methods do nothing here, and each criterion controller overrides them.
 */
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    public partial class SearchItemViewController : Client.BaseViewController
	{
		/// <summary>
		/// Set only by the three-argument constructor; ItemChanged and GetDataTypeByController both
		/// need it.
		/// </summary>
		private BaseSearchFieldViewController _parentController;

        public SearchItemViewController(IntPtr handle) : base (handle)
        {
        }

		[Export("initWithCoder:")]
		public SearchItemViewController(NSCoder coder) : base(coder)
		{
		}

		public SearchItemViewController(string nibName, NSBundle bundle, BaseSearchFieldViewController parentController) : base(nibName, bundle)
		{
			_parentController = parentController;
		}

        public virtual Core.ISearchData SaveDataFromControls()
        {
            return null;
        }

		public virtual void LoadData(Core.ISearchData item)
		{
		}

        public void ItemChanged()
        {
			_parentController.FieldChanged();
        }

		public Core.ISearchData GetDataTypeByController() 
        {
			// This is an exact type comparison: only a SearchFieldViewController parent gets
			// SearchItemData, and any other parent type, subclasses included, gets
			// MultiVaultSearchItemData.
			if (_parentController.GetType() == typeof(SearchFieldViewController))
				return new SearchItemData();
			return new MultiVaultSearchItemData();
        }

    }
}
