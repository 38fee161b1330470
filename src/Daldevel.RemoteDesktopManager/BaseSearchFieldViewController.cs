/*
 * Holds which kind of search item a search field edits and exposes that choice, and the list of
 * choices, to Cocoa bindings through key-value observing. Setting the selection, or calling
 * RefreshSearchField, redraws the fields through the subclass's DisplaySearchFields and then calls
 * FieldChanged. FieldChanged reports the edit to the owning advanced-search controller. Only the
 * three-argument constructor sets that owner, and FieldChanged depends on it.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public abstract class BaseSearchFieldViewController : BaseViewController
    {
        protected readonly IAdvancedSearch hostController; 
        protected SearchItemType selectedSearchItem;
        protected NSLayoutConstraint[] searchItemConstraints;
        protected NSArray searchItemTypes;
        
        #region Constructor
        
        public BaseSearchFieldViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public BaseSearchFieldViewController(NSCoder coder) : base(coder) { }

        public BaseSearchFieldViewController(IAdvancedSearch parentController, string nibName, NSBundle bundle) : base(nibName, bundle)
        {
            hostController = parentController;
        }
        #endregion Constructor

        #region Properties

        [Export("selectedSearchItem")]
        public EnumValueModel SelectedSearchItem
        {
            // Maps the stored enum back to its entry in SearchItemTypes by comparing integer
            // values; yields null when no entry has that value.
            get { return SearchItemTypes.ToManagedArray<EnumValueModel>().FirstOrDefault((x) => x.Value == (int)selectedSearchItem); }
            set
            {
                // The WillChangeValue and DidChangeValue pair lets bound controls see the new
                // selection.
                WillChangeValue("selectedSearchItem");
                // A null entry or an integer outside SearchItemType falls back to None rather than
                // being cast into the enum; for example 999, if undefined, becomes None.
                if (value == null || !Enum.IsDefined(typeof(SearchItemType), value.Value))
                    selectedSearchItem = SearchItemType.None;
                else
                    selectedSearchItem = (SearchItemType)value.Value;
                DidChangeValue("selectedSearchItem");

                // Fields for the new kind are drawn before the owner is told that the parameters
                // changed.
                DisplaySearchFields();
                FieldChanged();
            }
        }

        [Export("searchItemTypes")]
        public virtual NSArray SearchItemTypes
        {
            get
            {
                // The list is built on first read and cached. The property is virtual, so a
                // subclass can offer a different list.
                if (searchItemTypes == null)
                    searchItemTypes = UIHelper.GetEnumValues<SearchItemType>();

                return searchItemTypes;
            }
        }

        #endregion Properties

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Runs after the nib's outlets are connected, so DisplaySearchFields can use them.
            DisplaySearchFields();
        }

        public void FieldChanged()
        {
            hostController.SaveSearchItemParametersModified();
        }

        public void RefreshSearchField()
        {
            DisplaySearchFields();
            FieldChanged();
        }

        protected abstract void DisplaySearchFields();
    }
}
