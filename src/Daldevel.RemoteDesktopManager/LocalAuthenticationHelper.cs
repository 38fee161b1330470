namespace Daldevel.RemoteDesktopManager
{
	// LocalAuthenticationHelper: asks the host's LocalAuthentication (Touch ID) to check the user. The host framework is not part of
	// this client, so every request answers "biometry not available" (LAErrorBiometryNotAvailable), and callers fall back or refuse.
	public class LocalAuthenticationPolicyEvaluationResult
	{
		public LocalAuthenticationPolicyEvaluationResult(bool hasSucceeded, int errorCode, string localizedDescription, string localizedFailureReason)
		{
			HasSucceeded = hasSucceeded;
			ErrorCode = errorCode;
			LocalizedDescription = localizedDescription ?? string.Empty;
			LocalizedFailureReason = localizedFailureReason ?? string.Empty;
		}

		public int ErrorCode { get; private set; }

		public bool HasSucceeded { get; private set; }

		public string LocalizedDescription { get; private set; }

		public string LocalizedFailureReason { get; private set; }

		public bool ReturnedError
		{
			get { return ErrorCode != 0; }
		}
	}

	public static class LocalAuthenticationHelper
	{
		/// <summary>
		/// LAErrorBiometryNotAvailable.
		/// </summary>
		public const int BiometryNotAvailableErrorCode = -6;

		/// <summary>
		/// Whether the user can be checked (with biometrics only, or with the account password as fallback).
		/// </summary>
		public static LocalAuthenticationPolicyEvaluationResult CanEvaluatePolicy(bool biometricsOnly)
		{
			return NotAvailable();
		}

		/// <summary>
		/// Checks the user, showing the reason; the fallback title names the password button.
		/// </summary>
		public static LocalAuthenticationPolicyEvaluationResult EvaluatePolicy(bool biometricsOnly, string localizedReason, string fallbackTitle)
		{
			return NotAvailable();
		}

		private static LocalAuthenticationPolicyEvaluationResult NotAvailable()
		{
			return new LocalAuthenticationPolicyEvaluationResult(false, BiometryNotAvailableErrorCode, "Biometry is not available on this computer.", "Biometry is not available.");
		}
	}
}
