using System;
using System.Security.Cryptography;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class OtpResult
	{
		public string Code { get; set; }

		public int RemainingSeconds { get; set; }
	}

	public static class OtpHelper
	{
		/// <summary>The current code for the key, or null when the key is empty or not base32.
		/// Time step in seconds (30 when empty), hash SHA1/SHA256/SHA512 (SHA1 when empty), code size in digits (6 when empty).</summary>
		public static OtpResult Generate(string key, string timeStep, string hashAlgorithm, string codeSize)
		{
			var secret = FromBase32(key);
			if (secret == null || secret.Length == 0)
			{
				return null;
			}

			int step;
			if (!int.TryParse(timeStep, out step) || step <= 0)
			{
				step = 30;
			}

			int digits;
			if (!int.TryParse(codeSize, out digits) || digits < 1 || digits > 9)
			{
				digits = 6;
			}

			var seconds = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			var counter = BitConverter.GetBytes(seconds / step);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(counter);
			}

			byte[] hash;
			using (var hmac = CreateHmac(hashAlgorithm, secret))
			{
				hash = hmac.ComputeHash(counter);
			}

			var offset = hash[hash.Length - 1] & 0x0F;
			var binary = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
			var code = binary % (int)Math.Pow(10, digits);

			return new OtpResult
			{
				Code = code.ToString().PadLeft(digits, '0'),
				RemainingSeconds = (int)(step - seconds % step)
			};
		}

		static HMAC CreateHmac(string hashAlgorithm, byte[] secret)
		{
			switch ((hashAlgorithm ?? string.Empty).Replace("-", string.Empty).ToUpperInvariant())
			{
				case "SHA256":
					return new HMACSHA256(secret);
				case "SHA512":
					return new HMACSHA512(secret);
				default:
					return new HMACSHA1(secret);
			}
		}

		static byte[] FromBase32(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return null;
			}

			const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
			var clean = text.Replace(" ", string.Empty).Replace("-", string.Empty).TrimEnd('=').ToUpperInvariant();
			var bytes = new byte[clean.Length * 5 / 8];
			int buffer = 0, bits = 0, index = 0;
			foreach (var c in clean)
			{
				var value = alphabet.IndexOf(c);
				if (value < 0)
				{
					return null;
				}

				buffer = (buffer << 5) | value;
				bits += 5;
				if (bits >= 8)
				{
					bits -= 8;
					bytes[index++] = (byte)(buffer >> bits);
				}
			}

			return bytes;
		}
	}
}
