/*
 * Edits a date filter and a start and end date for one search item, beside an empty registered
 * view class. Each bound property setter updates its field and calls ItemChanged, which passes the
 * edit up to the search field controller. Choosing a filter recomputes both dates through
 * BusinessHelper. The dependent-key method ties useCustomDate, startDateTime and endDateTime to
 * selectedDateFilter, because the filter setter writes the date fields directly. LoadData copies
 * an ISearchData into the properties, and SaveDataFromControls builds a new one from the fields.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("MultiVaultSearchItemDateTimeView")]
    public class MultiVaultSearchItemDateTimeView : BaseView
    {
        public MultiVaultSearchItemDateTimeView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public MultiVaultSearchItemDateTimeView(NSCoder coder) : base(coder) { }
    }

    [Register("MultiVaultSearchItemDateTimeViewController")]
    public class MultiVaultSearchItemDateTimeViewController : MultiVaultSearchItemViewController
    {
        #region Constructor

        public MultiVaultSearchItemDateTimeViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public MultiVaultSearchItemDateTimeViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Loads the nib of the same name from the main bundle. Both dates start at the current
        /// time until a filter or loaded data replaces them.
        /// </summary>
        public MultiVaultSearchItemDateTimeViewController(MultiVaultsearchFieldViewController parentController)
            : base("MultiVaultSearchItemDateTimeViewController", NSBundle.MainBundle, parentController)
        {
            _startDateTime = DateTime.Now;
            _endDateTime = DateTime.Now;
        }

        #endregion Constructor
        
        [Export("dateFilters")]
        public NSArray DateFilters
        {
            get
            {
                // Built once on first read and reused by SelectedDateFilter and LoadData.
                if (_dateFiltersArray == null)
                    _dateFiltersArray = UIHelper.GetEnumValues<DateFilter>();

                return _dateFiltersArray;
            }
        }

        #region Fields

        private NSArray _dateFiltersArray;
        private DateTime _endDateTime;
        private DateFilter _selectedDateFilter;
        private DateTime _startDateTime;
        
        [Export("endDateTime")]
        public NSDate EndDateTime
        {
            get { return this._endDateTime.ToNSDate(); }
            set
            {
                WillChangeValue("endDateTime");
                this._endDateTime = value.ToDateTime();
                DidChangeValue("endDateTime");
                
                this.ItemChanged();
            }
        }

        [Export("selectedDateFilter")]
        public EnumValueModel SelectedDateFilter
        {
            // Looks up the entry whose integer value matches the stored filter; returns null if
            // none matches.
            get { return DateFilters.ToManagedArray<EnumValueModel>().FirstOrDefault((x) => x.Value == (int)_selectedDateFilter); }
            set
            {
                WillChangeValue("selectedDateFilter");
                // Null or undefined values become None instead of an invalid enum value.
                if (value == null || !Enum.IsDefined(typeof(DateFilter), value.Value))
                    _selectedDateFilter = DateFilter.None;
                else
                    _selectedDateFilter = (DateFilter)value.Value;
                DidChangeValue("selectedDateFilter");

                // The dates are rewritten as fields, without their own change notices. Observers
                // of them rely on the dependent-key link to selectedDateFilter.
                UpdateStartAndEndDate();
                
                this.ItemChanged();
            }
        }

        [Export("startDateTime")]
        public NSDate StartDateTime
        {
            get { return this._startDateTime.ToNSDate(); }
            set
            {
                WillChangeValue("startDateTime");
                this._startDateTime = value.ToDateTime();
                DidChangeValue("startDateTime");

                this.ItemChanged();
            }
        }

        [Export("useCustomDate")]
        public bool UseCustomDate { get { return _selectedDateFilter == DateFilter.CustomDate; } }

        #endregion Fields
        
        public new MultiVaultSearchItemDateTimeView View => (MultiVaultSearchItemDateTimeView)base.View;

        [Export("keyPathsForValuesAffectingValueForKey:")]
        public static NSSet KeyPathsForValuesAffectingValueForKey(NSString key)
        {
            // Starts from the keys the base mechanism already reports and adds the filter
            // dependency for the three date-related keys.
            NSMutableSet keyPaths = new NSMutableSet(NSObject.GetKeyPathsForValuesAffecting(key));

            // DependentKeys
            if ((key == "useCustomDate") || (key == "startDateTime") || (key == "endDateTime"))
            {
                keyPaths.AddObjects("selectedDateFilter");
            }
            return keyPaths;
        }

        #region UI Update

        public override void LoadData(Core.ISearchData item)
        {
            // A null item leaves the current control values untouched.
            if (item == null)
                return;

            var filters = DateFilters.ToManagedArray<EnumValueModel>();
            // The filter is set first because its setter overwrites both dates. The dates set next
            // then keep the loaded values.
            this.SelectedDateFilter = filters.FirstOrDefault((x) => x.Value == (int)item.DateFilter);
            this.StartDateTime = item.BeginDate.HasValue ? item.BeginDate.Value.ToNSDate() : null;
            this.EndDateTime = item.EndDate.HasValue ? item.EndDate.Value.ToNSDate() : null;            
        }

        public override Core.ISearchData SaveDataFromControls()
        {
            // The concrete data object depends on the type of the host controller.
            Core.ISearchData dt = GetDataTypeByController();
            // The fields are adjusted with the day-boundary extensions on the way out; the stored
            // fields themselves stay as they are.
            dt.BeginDate = this._startDateTime.GetStartOfDay();
            dt.EndDate = this._endDateTime.GetEndOfDay();
            dt.DateFilter = _selectedDateFilter;
            return dt;
        }

        private void UpdateStartAndEndDate()
        {
            // Each date is passed to BusinessHelper with the current value. A null result falls
            // back to the current time.
            _startDateTime = BusinessHelper.GetStartDate(_selectedDateFilter, _startDateTime) ?? DateTime.Now;
            _endDateTime = BusinessHelper.GetEndDate(_selectedDateFilter, _endDateTime) ?? DateTime.Now;

            // CustomDate replaces whatever BusinessHelper returned with the default range.
            if (_selectedDateFilter == DateFilter.CustomDate)
                SetDateTimeDefaultToCustome();
        }

        private void SetDateTimeDefaultToCustome()
        {
            // The start is exactly seven days before the moment read here. Example: with now at
            // 10:00 on a day, the start is 10:00 seven days earlier, and the end is read again on
            // the next line.
            _startDateTime = DateTime.Now.AddDays(-7);
            _endDateTime = DateTime.Now;
        }

        #endregion UI Update
    }
}
