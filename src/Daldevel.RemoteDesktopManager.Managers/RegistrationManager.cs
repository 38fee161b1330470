using System;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class RegistrationManager
	{
		private static bool isFreeEdition = true;

		private static RegistrationError lastError = RegistrationError.NoSerial;

		public static bool IsFreeEdition
		{
			get { return isFreeEdition; }
			set { isFreeEdition = value; }
		}

		public static bool IsBeta
		{
			get
			{
				var version = typeof(RegistrationManager).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
				return version != null && version.InformationalVersion.IndexOf("beta", StringComparison.OrdinalIgnoreCase) >= 0;
			}
		}

		public static bool IsReady { get; private set; }

		public static string Serial
		{
			get { return OptionManager.Options.RegistrationSerial; }
		}

		private static bool HasValidLicense
		{
			get { return lastError == RegistrationError.NoError; }
		}

		/// <summary>
		/// The serial is the registered one and was verified; any other serial can't be verified by this code.
		/// </summary>
		public static bool IsValidLicense(string serial)
		{
			return !string.IsNullOrWhiteSpace(serial) && string.Equals(serial, Serial, StringComparison.Ordinal) && HasValidLicense;
		}

		public static bool IsEnterpriseEdition
		{
			get { return !IsFreeEdition && HasValidLicense && !SubscriptionExpired; }
		}

		public static bool IsTrial
		{
			get { return IsTrialLicense(Serial) && !IsTrialExpired; }
		}

		/// <summary>
		/// The serial is a valid one registered as a trial.
		/// </summary>
		public static bool IsTrialLicense(string serial)
		{
			return IsValidLicense(serial) && string.Equals(OptionManager.Options.RegistrationName, "Trial", StringComparison.OrdinalIgnoreCase);
		}

		public static bool IsTrialExpired
		{
			get { return IsTrialLicense(Serial) && SubscriptionExpired; }
		}

		public static bool SubscriptionExpired
		{
			get
			{
				var expiration = UpgradeExpiration;
				return expiration.HasValue && expiration.Value < DateTime.Today;
			}
		}

		public static DateTime? UpgradeExpiration
		{
			get { return GetExpirationDateFromSerial(Serial); }
		}

		public static RegistrationError CheckRegistration(bool showMessage = true)
		{
			var serial = Serial;
			if (string.IsNullOrWhiteSpace(serial))
			{
				lastError = RegistrationError.NoSerial;
			}
			else
			{
				// The vendor's serial format and its signing key are not part of this code: a serial can't be verified, so it isn't accepted.
				lastError = RegistrationError.SerialNotValid;
				if (showMessage)
				{
					Kernel.UIService?.ShowErrorMessage(MsgResources.UnableToValidateSerialNumberOnlineInvalidSerial);
				}
			}

			IsReady = true;
			return lastError;
		}

		public static DateTime? GetExpirationDateFromSerial(string serial, bool registered = true)
		{
			if (string.IsNullOrWhiteSpace(serial) || (registered && !HasValidLicense))
			{
				return null;
			}

			// A verified serial would carry its expiration; an unverified one carries none.
			return null;
		}

		public static string GetEditionLabel(ApplicationEdition edition)
		{
			switch (edition)
			{
				case ApplicationEdition.FreeEdition:
					return "Free";
				case ApplicationEdition.BusinessEdition:
					return "Business";
				default:
					return BusinessResources.ApplicationEdition_Enterprise;
			}
		}

		public static string GetExpirationLabel()
		{
			return GetExpirationLabel(UpgradeExpiration, false);
		}

		public static string GetExpirationLabel(DateTime? expirationDate, bool isSubscription)
		{
			if (!expirationDate.HasValue)
			{
				return isSubscription ? "No subscription" : "Never";
			}

			var label = expirationDate.Value.ToShortDateString();
			return expirationDate.Value < DateTime.Today ? label + " (expired)" : label;
		}

		public static string GetTrialRemainingDaysLabel()
		{
			var expiration = UpgradeExpiration;
			if (!IsTrialLicense(Serial) || !expiration.HasValue)
			{
				return string.Empty;
			}

			var days = Math.Max(0, (int)Math.Ceiling((expiration.Value - DateTime.Now).TotalDays));
			return string.Format("{0} day(s) remaining", days);
		}

		/// <summary>
		/// The data source whose licence the user is registered with (Guid.Empty: the registration is the user's own).
		/// </summary>
		public static Guid LicenseDatasourceID
		{
			get { return OptionManager.Options.LicenseDataSourceID; }
			set { OptionManager.Options.LicenseDataSourceID = value; }
		}

		/// <summary>
		/// The product and edition a serial stands for; null, as the vendor's serial format is not part of this code.
		/// </summary>
		public static ProductLicense GetProductLicense(string serial)
		{
			return null;
		}

		/// <summary>
		/// Registers the user with a licence of the data source: a valid, current licence among those its settings hold.
		/// </summary>
		public static bool TrySetSerialFromUser(Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource dataSource)
		{
			var settings = dataSource?.GetDataSourceSettings();
			var licenses = settings?.Licenses ?? new Daldevel.RemoteDesktopManager.Business.DataSourceLicense[0];
			foreach (var license in licenses)
			{
				if (license == null || !license.IsValid || license.IsExpired || !IsValidLicense(license.Serial))
				{
					continue;
				}

				LicenseDatasourceID = dataSource.ID;
				return true;
			}

			return false;
		}

		public static bool ShowFeatureNotSupported(string message)
		{
			Kernel.UIService?.ShowMessage(message);
			return false;
		}

		public static bool ValidateEnterprise()
		{
			if (IsEnterpriseEdition)
			{
				return true;
			}

			return ShowFeatureNotSupported(string.Format("This feature is only available in the {0} edition.", BusinessResources.ApplicationEdition_Enterprise));
		}
	}
}
