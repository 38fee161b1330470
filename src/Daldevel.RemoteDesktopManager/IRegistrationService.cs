using System;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRegistrationService : IService
	{
		bool IsBeta { get; }
		bool IsFreeEdition { get; set; }
		bool IsReady { get; }
		bool IsTrial { get; }
		DateTime? UpgradeExpiration { get; }
		string GetEditionLabel(ApplicationEdition edition);
		string GetExpirationLabel(DateTime? expirationDate, bool isSubscription);
		string GetTrialRemainingDaysLabel();
		void RequestTrial();
		bool ShowRegisterEnterprise(bool showTrial, bool showFree);
		bool ShowRegisterFree();
		bool ValidateEnterprise();
	}
}
