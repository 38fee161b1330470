using System;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class RegistrationService : IRegistrationService
	{
		public string ServiceName => "Registration Service";

		public bool IsBeta => RegistrationManager.IsBeta;

		public bool IsFreeEdition
		{
			get { return RegistrationManager.IsFreeEdition; }
			set { RegistrationManager.IsFreeEdition = value; }
		}

		public bool IsReady => RegistrationManager.IsReady;

		public bool IsTrial => RegistrationManager.IsTrial;

		public DateTime? UpgradeExpiration => RegistrationManager.UpgradeExpiration;

		public string GetEditionLabel(ApplicationEdition edition)
		{
			return RegistrationManager.GetEditionLabel(edition);
		}

		public string GetExpirationLabel(DateTime? expirationDate, bool isSubscription)
		{
			return RegistrationManager.GetExpirationLabel(expirationDate, isSubscription);
		}

		public string GetTrialRemainingDaysLabel()
		{
			return RegistrationManager.GetTrialRemainingDaysLabel();
		}

		public void RequestTrial()
		{
			// A trial serial is sent by the vendor on request; the page asks for it.
			var descriptor = Application.ActiveClient?.ApplicationDescriptor;
			var home = descriptor != null ? descriptor.WebSiteHome : "https://remotedesktopmanager.com/";
			NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(home + "trial/"));
		}

		public bool ShowRegisterEnterprise(bool showTrial, bool showFree)
		{
			RegistrationManager.CheckRegistration();
			return RegistrationManager.IsEnterpriseEdition;
		}

		public bool ShowRegisterFree()
		{
			RegistrationManager.CheckRegistration(false);
			return RegistrationManager.IsFreeEdition;
		}

		public bool ValidateEnterprise()
		{
			return RegistrationManager.ValidateEnterprise();
		}
	}
}
