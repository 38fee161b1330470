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

		// The registration dialog; the serial it saved is checked again.
		public bool ShowRegisterEnterprise(bool showTrial, bool showFree)
		{
			bool hasChanges;
			Kernel.UIService.ShowRegistrationOption(out hasChanges);
			RegistrationManager.CheckRegistration();
			return RegistrationManager.IsEnterpriseEdition;
		}

		// The free registration dialog (the user may quit the program from it).
		public bool ShowRegisterFree()
		{
			var registered = Kernel.UIService.ShowFreeRegistration();
			RegistrationManager.CheckRegistration(false);
			return registered && RegistrationManager.IsFreeEdition;
		}

		public bool ValidateEnterprise()
		{
			return RegistrationManager.ValidateEnterprise();
		}
	}
}
