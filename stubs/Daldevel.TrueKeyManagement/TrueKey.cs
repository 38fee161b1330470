// Stands in for Daldevel.TrueKeyManagement, the maker's client for the True Key password vault (a remote service).
using System;

namespace Daldevel.TrueKeyManagement
{
	public static class TrueKeyManagementConst
	{
		public const string DeviceID = "DeviceID";
		public const string DeviceToken = "DeviceToken";
	}

	/// <summary>Keeps the device id and token that the service gives to this device.</summary>
	public interface ITrueKeySecureStorage
	{
		string LoadString(string name);

		void StoreString(string name, string value);
	}

	/// <summary>The questions the sign-in asks the user (two-factor choices).</summary>
	public abstract class ITrueKeyUI
	{
		/// <summary>The user's answers; DEVICE0 and the values after it pick the device at that index.</summary>
		public enum Answer
		{
			CANCEL = 0,
			CHECK = 1,
			EMAIL = 2,
			DEVICE0 = 3,
			OK = 100,
			ResendCode = 101,
			ResendPush = 102,
			PushToDevice = 103,
			RESEND = 104
		}

		public abstract Answer AskToChooseOob(string[] names, string email, Answer[] validAnswers);

		public abstract Answer AskToWaitForEmail(string email, Answer[] validAnswers);

		public abstract Answer AskToWaitForOob(string name, string email, Answer[] validAnswers);
	}

	public class UserCancelledException : Exception
	{
		public UserCancelledException() : base("The user cancelled the sign-in.")
		{
		}
	}

	/// <summary>An entry of the vault.</summary>
	public class TrueKeyAccount
	{
		public string AccountName { get; set; }

		public string Password { get; set; }

		public string Url { get; set; }
	}

	public class Vault
	{
		/// <summary>
		/// Signs in to the True Key service and downloads the vault. The service is not reachable from this
		/// build (no client for it ships), so this fails with an error.
		/// </summary>
		public static Vault Open(string username, string password, ITrueKeyUI ui, ITrueKeySecureStorage storage)
		{
			throw new NotSupportedException("The True Key service cannot be reached: this build has no client for it.");
		}
	}
}
