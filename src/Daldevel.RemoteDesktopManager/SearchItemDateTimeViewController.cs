/*
 * Backs a date-range search criterion: a filter chosen from the DateFilter enum plus a start and
 * end date, shown to the nib as NSDate. Choosing a filter recomputes the range in
 * _UpdateDateRange. For Custom it resets to the last seven days; otherwise it asks BusinessHelper
 * for the preset's bounds and falls back to now. The private _StartDateTime and _EndDateTime
 * helpers wrap writes in change notifications without calling ItemChanged, so only the public
 * setters notify the parent. KeyPathsForValuesAffectingValueForKey ties useCustomDate and both
 * dates to selectedDateFilter, so bindings re-read them when the filter changes.
 */
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using Foundation;
using System;
using System.Linq;
using Core;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SearchItemDateTimeViewController")]
    public partial class SearchItemDateTimeViewController : SearchItemViewController
    {
		private NSArray _dateFilters;
		private DateTime _endDateTime;
		/// <summary>
		/// Starts at enum value 0, which AwakeFromNib then feeds into _UpdateDateRange.
		/// </summary>
		private DateFilter _selectedDateFilter;
		private DateTime _startDateTime;

        public SearchItemDateTimeViewController(IntPtr handle) : base(handle)
        {
        }
        
        [Export("initWithCoder:")]
        public SearchItemDateTimeViewController(NSCoder coder) : base(coder)
        {
        }

		public SearchItemDateTimeViewController(SearchFieldViewController parentController) : base("SearchItemDateTimeView", NSBundle.MainBundle, parentController)
        {
			// Both ends start at the current time until a filter or a loaded item replaces them.
			_startDateTime = DateTime.Now;
			_endDateTime = DateTime.Now;
        }

		[Export("dateFilters")]
		public NSArray DateFilters
		{
			get
			{
				if (_dateFilters == null)
					_dateFilters = Client.UIHelper.GetEnumValues<DateFilter>();
				return _dateFilters;
			}
		}

		[Export("endDateTime")]
		public NSDate EndDateTime
        {
            get
            {
                return _endDateTime.ToNSDate();
            }
            set
            {
                // The value goes through the notifying helper so bindings see it, and then the
                // parent is told.
                _EndDateTime(value.ToDateTime());
                ItemChanged();
            }
        }

		[Export("selectedDateFilter")]
		public Client.Scaffolds.EnumValueModel SelectedDateFilter
		{
			get
			{
				var items = DateFilters.ToManagedArray<Client.Scaffolds.EnumValueModel>();
				return items.FirstOrDefault((c) => (int)_selectedDateFilter == c.Value);
			}
			set
			{
				WillChangeValue("selectedDateFilter");
				// A null or undefined value falls back to enum value 0 instead of failing on the
				// cast.
				if (value == null || !Enum.IsDefined(typeof(DateFilter), value.Value))
					_selectedDateFilter = 0;
				else
					_selectedDateFilter = (DateFilter)value.Value;
				DidChangeValue("selectedDateFilter");
				// The range is recomputed before ItemChanged, so the parent already sees dates
				// that match the new filter.
				_UpdateDateRange();
				ItemChanged();
			}
		}

        [Export("startDateTime")]
		public NSDate StartDateTime
        {
            get
            {
                return _startDateTime.ToNSDate();
            }
            set
            {
                _StartDateTime(value.ToDateTime());
                ItemChanged();
            }
        }

		[Export("useCustomDate")]
        public bool UseCustomDate
        {
            get
            {
                // This derived value sends no notifications of its own; observers are refreshed
                // through the dependency on selectedDateFilter declared below.
                return (_selectedDateFilter == DateFilter.Custom);
            }
        }

		public new SearchItemDateTimeView View
		{
			get
			{
				return (SearchItemDateTimeView)base.View;
			}
		}

        [Export("keyPathsForValuesAffectingValueForKey:")]
        public static NSSet KeyPathsForValuesAffectingValueForKey(NSString key)
        {
            // Starts from the default dependencies for the key and adds selectedDateFilter for the
            // three keys derived from it, so KVO re-reads them when the filter changes.
            NSMutableSet set = new NSMutableSet(NSObject.GetKeyPathsForValuesAffecting(key));
            if (key == "useCustomDate" || key == "startDateTime" || key == "endDateTime")
                set.AddObjects((NSString)"selectedDateFilter");
            return set;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Sets the initial range for the current filter before the view is used.
            _UpdateDateRange();
        }

        /// <summary>
        /// Order matters here: setting the filter first recomputes the range, and the stored dates
        /// are then assigned over that computed range.
        /// </summary>
        public override void LoadData(ISearchData item)
        {
            if (item == null)
                return;
            var items = DateFilters.ToManagedArray<Client.Scaffolds.EnumValueModel>();
            SelectedDateFilter = items.FirstOrDefault((c) => (int)item.DateFilter == c.Value);
            // Null is passed when the item has no date.
            StartDateTime = item.BeginDate.HasValue ? item.BeginDate.Value.ToNSDate() : null;
            EndDateTime = item.EndDate.HasValue ? item.EndDate.Value.ToNSDate() : null;            
        }

        public override ISearchData SaveDataFromControls()
        {
            var data = GetDataTypeByController();
            // Both ends pass through GetStartOfDay and GetEndOfDay before saving, rather than
            // being stored as raw times.
            data.BeginDate = _startDateTime.GetStartOfDay();
            data.EndDate = _endDateTime.GetEndOfDay();
			data.DateFilter = _selectedDateFilter;
            return data;
        }

        private void _UpdateDateRange()
        {
            // Custom ignores the current dates and resets to a seven-day window ending now; for
            // example, Friday noon gives the previous Friday noon to Friday noon. These writes
            // skip notifications, so bindings rely on the selectedDateFilter dependency.
            if (_selectedDateFilter == DateFilter.Custom)
            {
                _startDateTime = DateTime.Now.AddDays(-7);
                _endDateTime = DateTime.Now;
            }
            else
            {
                // The current dates are passed to the helper, and a null result falls back to now.
                _StartDateTime(BusinessHelper.GetStartDate(_selectedDateFilter, _startDateTime) ?? DateTime.Now);
                _EndDateTime(BusinessHelper.GetEndDate(_selectedDateFilter, _endDateTime) ?? DateTime.Now);
            }
        }

        /// <summary>
        /// These setters notify only bindings, so recomputing the range inside the filter setter
        /// does not call ItemChanged extra times.
        /// </summary>
        private void _EndDateTime(DateTime value)
        {
            WillChangeValue("endDateTime");
            _endDateTime = value;
            DidChangeValue("endDateTime");
        }

        private void _StartDateTime(DateTime value)
        {
            WillChangeValue("startDateTime");
            _startDateTime = value;
            DidChangeValue("startDateTime");
        }
    }
}
