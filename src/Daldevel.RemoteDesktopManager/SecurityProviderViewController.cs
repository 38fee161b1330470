/*
 * Shows the security providers available to the connection data source and lets the user switch
 * the active one. ConfigureView wraps the service's providers in BaseSecurityProviderModel
 * objects, selects the active one and leaves editing mode. Edit records the current selection in
 * selectedProvider; Cancel, or answering No at the confirmation, restores it. Save runs the chosen
 * provider's Configure against the data source and asks for confirmation. It then calls
 * ChangeSecurityProvider, and on success persists the result, refreshes the caches and main view,
 * and rebuilds the list. Every value the nib shows is exported as a key-value observed property,
 * so each change goes through a setter that sends will/did notifications.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SecurityProviderViewController")]
    public class SecurityProviderViewController : BaseViewController
    {
        private HeaderView _hvHeaderView;
        /// <summary>
        /// Snapshot taken when editing starts; it is the restore target for Cancel and No. It stays
        /// null until Edit is first clicked.
        /// </summary>
        private BaseSecurityProviderModel selectedProvider;
        /// <summary>
        /// Tracks the bound selection, which the user can change while editing without touching
        /// selectedProvider.
        /// </summary>
        private BaseSecurityProviderModel currentProvider;
        private string currentProviderDescription;
        private string currentProviderName;
        private bool editing;
        private BaseSecurityProviderModel[] securityProviders;
        
        public SecurityProviderViewController(IntPtr handle) : base (handle)
        {
        }
        
        [Export("initWithCoder:")]
        public SecurityProviderViewController(NSCoder coder) : base(coder)
        {
        }

        public SecurityProviderViewController() : base("SecurityProviderViewController", NSBundle.MainBundle)
		{
		}

        [Outlet]
        private HeaderView hvHeaderView
        {
            get { return this._hvHeaderView; }
            set { this._hvHeaderView = value; }
        }
                
		new public SecurityProviderView View => (SecurityProviderView)base.View;

        /// <summary>
        /// Setting the selection also derives the displayed name and description. Null shows
        /// lblNone with an empty description, so the labels never keep the previous provider's
        /// text.
        /// </summary>
        [Export("currentSecurityProvider")]
		private BaseSecurityProviderModel selectedProviderModel
		{
			get => this.currentProvider;
			set
			{
				// The name and description setters send their own notifications, nested inside
				// this one.
				this.WillChangeValue("currentSecurityProvider");
				this.currentProvider = value;
				this.currentSecurityProviderName = this.currentProvider == null ? UIResources.lblNone : this.currentProvider.Name;
				this.currentSecurityProviderDescription = this.currentProvider != null ? this.currentProvider.BaseSecurityProviderDescription : string.Empty;
				this.DidChangeValue("currentSecurityProvider");
			}
        }

        [Export("currentSecurityProviderDescription")]
		private string currentSecurityProviderDescription
		{
            get { return this.currentProviderDescription; }
            set
			{
                this.WillChangeValue(nameof(currentSecurityProviderDescription));
                this.currentProviderDescription = value;
                this.DidChangeValue(nameof(currentSecurityProviderDescription));
			}
		}

        [Export("currentSecurityProviderName")]
		private string currentSecurityProviderName
		{
            get { return this.currentProviderName; }
            set
			{
                this.WillChangeValue(nameof(currentSecurityProviderName));
                this.currentProviderName = value;
                this.DidChangeValue(nameof(currentSecurityProviderName));
			}
		}

        [Export("editing")]
        private bool editingMode
		{
            get { return this.editing; }
            set
			{
                // nameof(editing) gives "editing", which matches the exported key.
                this.WillChangeValue(nameof(editing));
                this.editing = value;
                this.DidChangeValue(nameof(editing));
			}
		}

        [Export("securityProviders")]
		private BaseSecurityProviderModel[] dataSecurityProviders
		{
            get { return this.securityProviders; }
            set
			{
                // nameof(securityProviders) gives "securityProviders", which matches the exported
                // key.
                this.WillChangeValue(nameof(securityProviders));
                this.securityProviders = value;
                this.DidChangeValue(nameof(securityProviders));
			}
		}

        public override void AwakeFromNib()
		{
            base.AwakeFromNib();

            if (this.DialogHost != null)
			{
                // Changes are applied by the Save action, not by the dialog's OK button, so only a
                // Close button is shown.
                this.DialogHost.CancelButton.Hidden = true;
                this.DialogHost.OKButton.Title = UIResources.butClose;
			}

            this._hvHeaderView.Image = ImageResources.RibbonSecurityProviderLarge;
            this._hvHeaderView.Title = UIResources.FrmSecurityProvider_WizardTitle;
        }

        protected override void Initialize()
		{
			base.Initialize();

            this.ConfigureView();
		}

        [Action("butCancelChangeClick:")]
        private void butCancelChangeClick(Foundation.NSObject sender)
		{
            // If Edit was never clicked, selectedProvider is null and the selection is cleared.
            this.selectedProviderModel = this.selectedProvider;
            this.SetEditingMode(false);
		}

        [Action("butEditSecuritySettingsClick:")]
        private void butEditSecuritySettingsClick(Foundation.NSObject sender)
		{
            this.selectedProvider = this.selectedProviderModel;
            this.SetEditingMode(true);
		}

        [Action("butSaveChangeClick:")]
        private void butSaveChangeClick(Foundation.NSObject sender)
		{
            // With nothing selected, Save does nothing and editing mode stays on.
            if (this.selectedProviderModel == null)
                return;

			var provider = this.selectedProviderModel.SecurityProvider;
			// A null result, or one that is not IsConfigured, aborts without a message and leaves
			// editing mode on.
			var result = provider.Configure(Kernel.ConnectionService.DataSource);

			if (result == null || !result.IsConfigured)
                return;

			var message = string.Format(MsgResources.AllDataSourceSessionsWillBeProcessedWithTheNewSecurityProvider + Environment.NewLine + MsgResources.PriorToRunningThisProcessPleaseVerifyThatNoOneIsEditingOrAddingAnySession);
			var historyIsEnabled = Kernel.ConnectionService.DataSource.Log.IsVersionHistorySupported;
			// The version-history warning line is added only when the data source's log supports
			// history.
			if (historyIsEnabled)
				message = string.Format(message + Environment.NewLine + MsgResources.WarningHistoricalSessionHistoryDetailInformationWillNotBeAvailableForCompareOnceYouveAppliedTheNewSecurityProviderSettings);
			message = string.Format(message + Environment.NewLine + MsgResources.AreYouReadyToApplyTheNewSecurityProviderSettings);

            // Answering No rolls back to the snapshot and leaves editing mode, just as Cancel
            // does.
            if (Kernel.UIService.ShowYesNoQuestionMessage(message) == System.Windows.Forms.DialogResult.No)
			{
                this.selectedProviderModel = this.selectedProvider;
                this.SetEditingMode(false);
                return;
			}

			var connections = Kernel.ConnectionService.RefreshConnections();
			var cache = Kernel.ConnectionService.ConnectionsCache;

			// On success the result is persisted before the caches and views refresh, and
			// ConfigureView rebuilds the list and ends editing. On failure the dialog stays in
			// editing mode with no message.
			if (Kernel.ConnectionService.DataSource.Security.ChangeSecurityProvider(provider, result))
			{
				result.Persist();
				Kernel.ConnectionService.ResetCache();
				Kernel.ConnectionService.RefreshDataSourceSettings();
                ((IConnectionSource)Kernel.UIService.FrmMain).RefreshView(false);
                this.ConfigureView();
			}
		}

		void ConfigureView()
		{
			// When Providers is null, the list and the selection keep their old values, but
			// editing is still turned off.
			if (Kernel.SecurityProviderService.Providers != null)
			{
				var providers = new List<BaseSecurityProviderModel>();
				foreach (ISecurityProvider security in Kernel.SecurityProviderService.Providers)
				{
					var sec = security as BaseSecurityProvider;
					if (sec == null)
						continue;
					
					// The none, basic and legacy shared-password providers appear only while
					// active, so the current one is visible but the user cannot switch to any of
					// them.
					if (((sec is NoSecurityProvider) || (sec is BasicSecurityProvider) || (sec is SharedPasswordSecurityProviderLegacy)) && (Kernel.SecurityProviderService.Provider != sec))
					{
						continue;
					}
					providers.Add(new BaseSecurityProviderModel(sec));
				}

				this.dataSecurityProviders = providers.ToArray();

				// Matching is by reference. If the active provider was filtered out, for example
				// because it is not a BaseSecurityProvider, the selection is null and the name
				// shows lblNone.
				this.selectedProviderModel = this.dataSecurityProviders.FirstOrDefault(model => model.SecurityProvider == Kernel.SecurityProviderService.Provider);
			}

            this.SetEditingMode(false);
		}

        private void SetEditingMode(bool editing)
		{
            // Going through editingMode, not the field, sends the key-value notifications that
            // bound controls rely on.
            this.editingMode = editing;
		}

        private void ReleaseDesignerOutlets()
        {
            if (this.hvHeaderView != null)
            {
                this.hvHeaderView.Dispose();
                this.hvHeaderView = null;
            }
        }
	}
}
