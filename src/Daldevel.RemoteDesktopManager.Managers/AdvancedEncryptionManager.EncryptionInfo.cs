using System;
using System.Security.Cryptography;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class AdvancedEncryptionManager
	{
		/// <summary>Derives the key of <paramref name="password"/> with a new salt and <paramref name="iterations"/> rounds, and keeps it as the options' encryption information.</summary>
		public static string GenerateEncryptionInfo(string password, int iterations)
		{
			if (password == null)
			{
				throw new ArgumentNullException(nameof(password));
			}

			if (iterations < 1)
			{
				iterations = Rounds;
			}

			using (var derive = new Rfc2898DeriveBytes(password, SaltSize, iterations))
			{
				var result = new byte[1 + sizeof(int) + SaltSize + KeySize];
				Buffer.BlockCopy(BitConverter.GetBytes(iterations), 0, result, 1, sizeof(int));
				Buffer.BlockCopy(derive.Salt, 0, result, 1 + sizeof(int), SaltSize);
				Buffer.BlockCopy(derive.GetBytes(KeySize), 0, result, 1 + sizeof(int) + SaltSize, KeySize);

				var encryptionInfo = Convert.ToBase64String(result);
				OptionManager.Options.EncryptionInfo = encryptionInfo;
				return encryptionInfo;
			}
		}
	}
}
