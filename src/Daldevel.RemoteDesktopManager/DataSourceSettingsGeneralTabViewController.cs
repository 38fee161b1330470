/*
 * Drives the general settings tab by exposing flags and localized weekday names to Cocoa bindings
 * and keeping them in step with the shared settings model. After the nib loads, AwakeFromNib seeds
 * the flags from the model and registers observers on the offline-mode value and on the selected
 * usage days and hours. It then syncs the time-based flags once. The observer callbacks recompute
 * the flags whenever the model changes. OnBeforeOKClick clears the auto-lock timeout when
 * auto-lock is off, just before the dialog accepts.
 */
using System;
using Client;
using Client.Scaffolds;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;

using BusinessResources = Daldevel.RemoteDesktopManager.Properties.BusinessResources;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsGeneralTabViewController")]
    public class DataSourceSettingsGeneralTabViewController : BaseDataSourceSettingsViewController
    {
        private bool _offlineModeAvailable;
        private bool _isCustomTimeOfWeek;
        private bool _isCustomTimeOfDay;

        /// <summary>
        /// Holds the three observations registered in AwakeFromNib and is disposed together with
        /// the controller.
        /// </summary>
        private readonly ObservingHandler _observer = new ObservingHandler();

        public DataSourceSettingsGeneralTabViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsGeneralTabViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib named after this class from the main bundle.
        /// </summary>
        public DataSourceSettingsGeneralTabViewController() : base(nameof(DataSourceSettingsGeneralTabViewController),
            NSBundle.MainBundle)
        {
        }

        [Export("offlineModeAvailable")]
        public bool OfflineModeAvailable
        {
            get => _offlineModeAvailable;
            set
            {
                WillChangeValue(nameof(OfflineModeAvailable));
                _offlineModeAvailable = value;
                DidChangeValue(nameof(OfflineModeAvailable));
            }
        }

        /// <summary>
        /// Replaces the base View with this tab's concrete view type; the cast throws if the loaded
        /// view is of another type.
        /// </summary>
        public new DataSourceSettingsGeneralTabView View => (DataSourceSettingsGeneralTabView)base.View;

        [Export("isCustomTimeOfWeek")]
        public bool IsCustomTimeOfWeek

        {
            get => _isCustomTimeOfWeek;
            set
            {
                WillChangeValue(nameof(IsCustomTimeOfWeek));
                _isCustomTimeOfWeek = value;
                DidChangeValue(nameof(IsCustomTimeOfWeek));
            }
        }

        [Export("isCustomTimeOfDay")]
        public bool IsCustomTimeOfDay

        {
            get => _isCustomTimeOfDay;
            set
            {
                WillChangeValue(nameof(IsCustomTimeOfDay));
                _isCustomTimeOfDay = value;
                DidChangeValue(nameof(IsCustomTimeOfDay));
            }
        }

        /// <summary>
        /// Read from the current data source on every access, which must therefore be set; IsDVLS,
        /// by contrast, yields false when it is null.
        /// </summary>
        [Export("supportTimeBasedUsage")]
        public bool SupportTimeBasedUsage => DataSourceService.DataSource.SupportTimeBasedAccess;

        /// <summary>
        /// Localized weekday names that labels in the nib bind to.
        /// </summary>
        [Export("monday")]
        public string Monday => BusinessResources.Days_Monday;

        [Export("tuesday")]
        public string Tuesday => BusinessResources.Days_Tuesday;

        [Export("wednesday")]
        public string Wednesday => BusinessResources.Days_Wednesday;

        [Export("thursday")]
        public string Thursday => BusinessResources.Days_Thursday;

        [Export("friday")]
        public string Friday => BusinessResources.Days_Friday;

        [Export("saturday")]
        public string Saturday => BusinessResources.Days_Saturday;

        [Export("sunday")]
        public string Sunday => BusinessResources.Days_Sunday;

        /// <summary>
        /// False when no data source is loaded, because the null-conditional turns the left side
        /// into null, which never equals DVLS.
        /// </summary>
        [Export("isDVLS")]
        bool IsDVLS => DataSourceService.DataSource?.DataSourceType == DataSourceType.DVLS;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Observing with only the New option sends no initial notification, so the flag is
            // seeded here. A null offline-mode value or a value of 0 leaves offline mode
            // unavailable. DataSourceSettingsModel must already be assigned when the nib awakes.
            OfflineModeAvailable = DataSourceSettingsModel.OfflineModeValue != null && DataSourceSettingsModel.OfflineModeValue.Value != 0;

            // The days and hours observations both route to the same callback, which recomputes
            // both custom flags.
            _observer.StartObserving(DataSourceSettingsModel, $"{nameof(DataSourceSettingsModel)}.{nameof(DataSourceSettingsModel.OfflineModeValue)}",
                NSKeyValueObservingOptions.New, ObserveOfflineMode);
            _observer.StartObserving(DataSourceSettingsModel, $"{nameof(DataSourceSettingsModel)}.{nameof(DataSourceSettingsModel.SelectedTimeBasedUsageDays)}",
                NSKeyValueObservingOptions.New, ObserveTimeBasedUsage);
            _observer.StartObserving(DataSourceSettingsModel, $"{nameof(DataSourceSettingsModel)}.{nameof(DataSourceSettingsModel.SelectedTimeBasedUsageHours)}",
                NSKeyValueObservingOptions.New, ObserveTimeBasedUsage);

            // Sets up the custom-time flags before any change notification arrives, for the same
            // reason as the offline flag above.
            UpdateTimeBasedUsage();
        }

        protected override void Dispose(bool disposing)
        {
            // Runs before base disposal and on both dispose paths, since disposing is not checked.
            _observer.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each flag is true only for one selection value: a days value of 6 sets
        /// IsCustomTimeOfWeek and an hours value of 4 sets IsCustomTimeOfDay, while any other value
        /// clears them. Both selections must be non-null.
        /// </summary>
        private void UpdateTimeBasedUsage()
        {
            IsCustomTimeOfWeek = DataSourceSettingsModel.SelectedTimeBasedUsageDays.Value == 6;
            IsCustomTimeOfDay = DataSourceSettingsModel.SelectedTimeBasedUsageHours.Value == 4;
        }

        public void ObserveOfflineMode(string keyPath, NSObject observable, NSDictionary change)
        {
            // The New key carries the changed value. The "as" cast gives null for anything that is
            // not an EnumValueModel, and that counts as unavailable. For example, Value 2 gives
            // true and Value 0 gives false.
            var newModel = change[AppkitConstants.NSKeyValueChangeNewKey] as EnumValueModel;
            OfflineModeAvailable = newModel != null && newModel.Value != 0;
        }

        public void ObserveTimeBasedUsage(string keyPath, NSObject observable, NSDictionary change)
        {
            UpdateTimeBasedUsage();
        }

        public override bool OnBeforeOKClick()
        {
            // Base validation runs first; if it refuses, the model is left untouched.
            if (!base.OnBeforeOKClick())
                return false;

            // When auto-lock is disabled the timeout is forced to 0, so no leftover timeout stays
            // in the accepted settings.
            if (!DataSourceSettingsModel.AutoLockOnIdle)
                DataSourceSettingsModel.AutoLockTimeOut = 0;

            return true;
        }
    }
}
