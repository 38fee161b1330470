/*
 * Dialog controller for entering a subscription key after the subscription has expired.
 * AwakeFromNib sets the dialog buttons and the two web links. The submit action applies the
 * trimmed key through the active connection data source and turns the result into a user message,
 * or closes the dialog on success. Message raises change notifications, so text bound to the
 * exported "message" key updates. Initialize resets the key to empty.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager
{
    [Register("RDMOExpiredSubscriptionViewController")]    
    public class RDMOExpiredSubscriptionViewController : Client.BaseViewController
	{
		// Called when created from unmanaged code
        public RDMOExpiredSubscriptionViewController (IntPtr handle) : base (handle)
        {
        }
		
		[Export("initWithCoder:")]
        public RDMOExpiredSubscriptionViewController (NSCoder coder) : base (coder)
        {
        }

		public RDMOExpiredSubscriptionViewController () : base (Constants.RDMOExpiredSubscriptionView, NSBundle.MainBundle)
        {
        }

		#region Properties
		[Export("message")]
		public string Message { get => _message; set { WillChangeValue(Constants.message); _message = value; DidChangeValue(Constants.message); } }

		[Export("subscriptionKey")]
		public string SubscriptionKey { get => _subscriptionKey; set => _subscriptionKey = value; }

        [Outlet] 
		Client.Controls.RDMWebLink wlBuySubscription { get; set; }

        [Outlet] 
		Client.Controls.RDMWebLink wlMoreInformation { get; set; }

		private string _subscriptionKey;
		private string _message = string.Empty;

		public RDMOExpiredSubscriptionView View => (RDMOExpiredSubscriptionView)base.View;
        #endregion

        #region Methods
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
			
			// DialogHost can be null when the view is not hosted in a dialog. Otherwise the real
			// cancel button is hidden and OK is retitled Cancel, leaving one dismiss button.
			if (DialogHost != null)
			{
				DialogHost.CancelButton.Hidden = true;
				DialogHost.OKButton.Title = Properties.UIResources.butCancel;
			}

			wlBuySubscription.NavigateUrl = "https://www.vendor.example/content/update/rdm_upgrade.php";
			wlBuySubscription.Campaign = Kernel.TrackingService.CampaignRDMO;

			wlMoreInformation.NavigateUrl = "https://www.vendor.example/home/features/subscription";
			wlMoreInformation.Campaign = Kernel.TrackingService.CampaignRDMO;
        }

        [Action("butSubmitClick:")]
        void butSubmitClick(Foundation.NSObject sender)
        {
            // Only an RDMOConnectionDataSource can take a license; with any other data source the
            // click does nothing.
            var rdmoConnectionDataSource = Kernel.ConnectionService.DataSource as RDMOConnectionDataSource;
            if (rdmoConnectionDataSource == null)
				return;

			RDMOApplyLicenseResult result;
			try
			{
				// Surrounding whitespace is trimmed first. Any exception is logged and mapped to
				// Error, which falls to the generic message below.
				result = rdmoConnectionDataSource.ApplyLicense(SubscriptionKey.Trim());
			}
			catch (Exception exception)
			{
				Kernel.LogService.LogError(exception);
				result = RDMOApplyLicenseResult.Error;
			}

			// Success closes the dialog. Each known failure sets its own message, and Error or any
			// other value shows the generic save failure.
			switch (result)
			{
				case RDMOApplyLicenseResult.InvalidKey:
					Message = Properties.MsgResources.TheSubscriptionKeyIsInvalid;
					break;
				case RDMOApplyLicenseResult.Success:
					DialogHost?.Close();
					break;
				case RDMOApplyLicenseResult.AlreadyUsed:
					Message = Properties.MsgResources.TheSubscriptionIsAlreadyUsed;
					break;
				case RDMOApplyLicenseResult.Expired:
					Message = Properties.MsgResources.TheSubscriptionIsExpired;
					break;
				default:
					Message = Properties.MsgResources.UnableToSave;
					break;
			}
        }

		protected override void Initialize()
		{
			base.Initialize();
			SubscriptionKey = string.Empty;
		}

		/// <summary>
		/// Each outlet is checked for null before it is disposed and cleared, so a second call does
		/// nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (wlBuySubscription != null)
			{
				wlBuySubscription.Dispose();
				wlBuySubscription = null;
			}

			if (wlMoreInformation != null)
			{
				wlMoreInformation.Dispose();
				wlMoreInformation = null;
			}
		}
		#endregion
	}
}
