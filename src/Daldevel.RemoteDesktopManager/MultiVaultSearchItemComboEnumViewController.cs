/*
 * Provides one search criterion that lets the user choose a ConnectionType from a combo box bound
 * to the comboContent and comboSelectedValue keys. The constructor stores the allowed types, and
 * ComboContent builds and caches the matching enum items on its first read. LoadData parses a
 * saved value into the current type, and SaveDataFromControls writes the selected item's integer
 * value back out as text. LoadData should run before the combo is first read, or the selection
 * falls back to the first allowed item.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("MultiVaultSearchItemComboEnumView")]
    public class MultiVaultSearchItemComboEnumView : BaseView
    {
        public MultiVaultSearchItemComboEnumView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public MultiVaultSearchItemComboEnumView(NSCoder coder) : base(coder) { }
    }

    [Register("MultiVaultSearchItemComboEnumViewController")]
    public class MultiVaultSearchItemComboEnumViewController : MultiVaultSearchItemViewController
    {
        #region Constructor

        public MultiVaultSearchItemComboEnumViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public MultiVaultSearchItemComboEnumViewController(NSCoder coder) : base(coder) { }

        public MultiVaultSearchItemComboEnumViewController(ConnectionType[] data, ConnectionType defaultDataValue, MultiVaultsearchFieldViewController parentController)
            : base("MultiVaultSearchItemComboEnumViewController", NSBundle.MainBundle, parentController)
        {
            // Only types in this array appear in the combo list.
            _connectionTypeFilter = data;
        }

        #endregion Constructor

        #region Fields

        private ConnectionType _connectionType;
        private ConnectionType[] _connectionTypeFilter;
        private NSArray _comboContentArray;
        /// <summary>
        /// Set by LoadData, so that building the list keeps the loaded type instead of selecting
        /// the first entry.
        /// </summary>
        private bool _connectionTypeLoaded;
        
        [Export("comboContent")]
        public NSArray ComboContent
        {
            get
            {
               
                if (_comboContentArray == null)
                {
                    // Items keep the enum's value order, and any whose integer value is not in the
                    // filter is dropped. Defaulting to index 0 requires the filter to allow at
                    // least one value.
                    var connections = UIHelper.GetEnumValues<ConnectionType>().ToManagedArray<EnumValueModel>().Where(x => _connectionTypeFilter.Contains((ConnectionType)x.Value)).ToArray();
                    if (!_connectionTypeLoaded)
                        this.ComboSelectedValue = connections[0];
                    this._comboContentArray = NSArray.FromObjects(connections);
                    return _comboContentArray;
                }
                else
                    return _comboContentArray;
                
            }
        }

        [Export("comboSelectedValue")]
        public EnumValueModel ComboSelectedValue
        {
            get
            {
                // Items are matched by their integer value, and the result is null when the
                // current type is not in the filtered list, such as a loaded type that the filter
                // excludes.
                return ComboContent.ToManagedArray<EnumValueModel>().FirstOrDefault((x) => x.Value == (int)_connectionType);
            }
            set
            {
                WillChangeValue("comboSelectedValue");
                _connectionType = (ConnectionType)value.Value;
                DidChangeValue("comboSelectedValue");
            }
        }

        #endregion Fields

        public new MultiVaultSearchItemComboEnumView View => (MultiVaultSearchItemComboEnumView)base.View;

        #region UI Update

        public override void LoadData(Core.ISearchData item)
        {
            if (item == null)
                return;
            else
            {
                // Enum.Parse accepts either a member name or a numeric string, and it throws on
                // text that matches neither.
                _connectionType = (ConnectionType)Enum.Parse(typeof(ConnectionType), item.Value);
                _connectionTypeLoaded = true;
            }
        }

        public override Core.ISearchData SaveDataFromControls()
        {
            // For example, a selected item with Value 3 is saved as "3", which LoadData's
            // Enum.Parse turns back into the same ConnectionType.
            return new MultiVaultSearchItemData()
            {
                Value = this.ComboSelectedValue.Value.ToString()
            };
        }

        #endregion UI Update
    }
}
