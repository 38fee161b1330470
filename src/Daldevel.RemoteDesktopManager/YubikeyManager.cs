using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
	public static class YubikeyManager
	{
		// A YubiKey types in "modhex": these 16 letters stand for the hexadecimal digits 0-f.
		private const string ModHexAlphabet = "cbdefghijklnrtuv";

		// The encrypted part is 32 characters; the public identity of the key before it is up to 16.
		private const int OtpLength = 32;
		private const int MaxPublicIdLength = 16;

		/// <summary>True when the text is a Yubico OTP as a YubiKey types it: modhex, a public identity and the 32-character one-time part.</summary>
		public static bool ValidateKey(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return false;
			}

			var otp = key.Trim().ToLowerInvariant();

			if (otp.Length < OtpLength || otp.Length > OtpLength + MaxPublicIdLength)
			{
				return false;
			}

			return otp.All(c => ModHexAlphabet.IndexOf(c) >= 0);
		}
	}
}
