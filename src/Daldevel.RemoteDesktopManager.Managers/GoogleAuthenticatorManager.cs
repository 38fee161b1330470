using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class GoogleAuthenticatorManager
	{
		private const int TimeStep = 30;
		private const int Digits = 6;
		private const int SecretLength = 16;
		private const string SecretCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
		private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

		/// <summary>
		/// A new random raw secret.
		/// </summary>
		public static string GenerateSecret()
		{
			var random = new byte[SecretLength];
			using (var generator = RandomNumberGenerator.Create())
			{
				generator.GetBytes(random);
			}

			var secret = new StringBuilder(SecretLength);
			foreach (var b in random)
			{
				secret.Append(SecretCharacters[b % SecretCharacters.Length]);
			}

			return secret.ToString();
		}

		/// <summary>
		/// The raw secret as the authenticator app takes it: its bytes in base32, without padding.
		/// </summary>
		public static string GetBase32Secret(string rawSecret)
		{
			var bytes = Encoding.UTF8.GetBytes(rawSecret ?? string.Empty);
			var result = new StringBuilder((bytes.Length * 8 + 4) / 5);
			int buffer = 0, bits = 0;
			foreach (var b in bytes)
			{
				buffer = (buffer << 8) | b;
				bits += 8;
				while (bits >= 5)
				{
					bits -= 5;
					result.Append(Base32Alphabet[(buffer >> bits) & 0x1F]);
				}
			}

			if (bits > 0)
			{
				result.Append(Base32Alphabet[(buffer << (5 - bits)) & 0x1F]);
			}

			return result.ToString();
		}

		/// <summary>
		/// The code of the time step <paramref name="stepOffset"/> steps after the current one (a code sent by e-mail
		/// is made ahead, so that it stays valid through the interval).
		/// </summary>
		public static string GetPassword(string rawSecret, int stepOffset)
		{
			return ComputeCode(rawSecret, CurrentStep() + stepOffset);
		}

		/// <summary>
		/// Whether <paramref name="code"/> is the code of the current time step or of one up to <paramref name="window"/>
		/// steps before or after it.
		/// </summary>
		public static bool IsValid(string rawSecret, string code, int window)
		{
			if (string.IsNullOrEmpty(rawSecret) || string.IsNullOrWhiteSpace(code))
			{
				return false;
			}

			var typed = code.Replace(" ", string.Empty).Trim();
			var step = CurrentStep();
			window = Math.Abs(window);
			for (long i = -window; i <= window; i++)
			{
				if (string.Equals(ComputeCode(rawSecret, step + i), typed, StringComparison.Ordinal))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The account name as it may stand in an otpauth:// label: no issuer separator (':') and no surrounding spaces.
		/// </summary>
		public static string ScrubAccountName(string accountName)
		{
			return (accountName ?? string.Empty).Replace(":", string.Empty).Trim();
		}

		private static long CurrentStep()
		{
			var seconds = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			return seconds / TimeStep;
		}

		private static string ComputeCode(string rawSecret, long step)
		{
			var counter = BitConverter.GetBytes(step);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(counter);
			}

			byte[] hash;
			using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(rawSecret ?? string.Empty)))
			{
				hash = hmac.ComputeHash(counter);
			}

			var offset = hash[hash.Length - 1] & 0x0F;
			var binary = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
			return (binary % 1000000).ToString().PadLeft(Digits, '0');
		}
	}
}
