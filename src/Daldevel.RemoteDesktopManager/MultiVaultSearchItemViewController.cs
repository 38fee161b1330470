/*
 * Base for the controller of one search item inside a search field controller. Subclasses override
 * LoadData and SaveDataFromControls to move ISearchData in and out of their controls. They call
 * ItemChanged so each edit reaches the host, which forwards it to the advanced-search controller.
 * The defaults do nothing on load and return null on save.
 */
using System;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public abstract class MultiVaultSearchItemViewController : BaseViewController
    {
        /// <summary>
        /// Set only by the three-argument constructor. ItemChanged and GetDataTypeByController both
        /// dereference it.
        /// </summary>
        protected BaseSearchFieldViewController hostController;
        #region Constructor

        public MultiVaultSearchItemViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public MultiVaultSearchItemViewController(NSCoder coder) : base(coder) { }

        public MultiVaultSearchItemViewController(string nibName, NSBundle bundle, BaseSearchFieldViewController parentController) : base(nibName, bundle)
        {
            hostController = parentController;
        }

        #endregion Constructor

        #region UI Update

        public virtual Core.ISearchData SaveDataFromControls() { return null; }

        public virtual void LoadData(Core.ISearchData item)
        {
        }

        public void ItemChanged()
        {
            hostController.FieldChanged();
        }

        #endregion UI Update

        public Core.ISearchData GetDataTypeByController()
        {
            // This is an exact type comparison. A subclass of SearchFieldViewController therefore
            // gets MultiVaultSearchItemData, and only SearchFieldViewController itself gets
            // SearchItemData.
            if (hostController.GetType() == typeof(SearchFieldViewController))
                return new SearchItemData();
            else
                return new MultiVaultSearchItemData();
        }
    }
}
