using System;
using System.Security.Cryptography;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class AdvancedEncryptionManager
	{
		private const int SaltSize = 16;
		private const int KeySize = 32;
		private const int Rounds = 1000;

		public static string HashPassword(string password)
		{
			if (password == null)
			{
				throw new ArgumentNullException(nameof(password));
			}

			using (var derive = new Rfc2898DeriveBytes(password, SaltSize, Rounds))
			{
				var result = new byte[1 + SaltSize + KeySize];
				Buffer.BlockCopy(derive.Salt, 0, result, 1, SaltSize);
				Buffer.BlockCopy(derive.GetBytes(KeySize), 0, result, 1 + SaltSize, KeySize);
				return Convert.ToBase64String(result);
			}
		}

		/// <summary>
		/// A 32-byte key derived from the password alone (no salt, so the same password gives the same key on every
		/// device): SHA-256 of its UTF-8 bytes, hashed again with the password the number of rounds.
		/// </summary>
		public static byte[] DerivePasswordWithoutSalt(string password)
		{
			if (password == null)
			{
				throw new ArgumentNullException(nameof(password));
			}

			var bytes = System.Text.Encoding.UTF8.GetBytes(password);
			using (var sha = SHA256.Create())
			{
				var key = sha.ComputeHash(bytes);
				var buffer = new byte[key.Length + bytes.Length];
				for (var i = 0; i < Rounds; i++)
				{
					Buffer.BlockCopy(key, 0, buffer, 0, key.Length);
					Buffer.BlockCopy(bytes, 0, buffer, key.Length, bytes.Length);
					key = sha.ComputeHash(buffer);
				}

				return key;
			}
		}

		/// <summary>True when the password gives the hash; false for a wrong password or a hash in another form.</summary>
		public static bool VerifyHashedPassword(string hashedPassword, string password)
		{
			if (string.IsNullOrEmpty(hashedPassword) || password == null)
			{
				return false;
			}

			byte[] stored;
			try
			{
				stored = Convert.FromBase64String(hashedPassword);
			}
			catch (FormatException)
			{
				return false;
			}

			if (stored.Length != 1 + SaltSize + KeySize || stored[0] != 0)
			{
				return false;
			}

			var salt = new byte[SaltSize];
			Buffer.BlockCopy(stored, 1, salt, 0, SaltSize);

			using (var derive = new Rfc2898DeriveBytes(password, salt, Rounds))
			{
				var key = derive.GetBytes(KeySize);
				var difference = 0;
				for (var i = 0; i < KeySize; i++)
				{
					difference |= key[i] ^ stored[1 + SaltSize + i];
				}

				return difference == 0;
			}
		}
	}
}
