// Stands in for Daldevel.Utils.EncryptionUtils (the maker's hashing and encryption helpers).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Utils
{
	public static class EncryptionUtils
	{
		public static string GenerateSalt()
		{
			var bytes = new byte[16];
			using (var rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(bytes);
			}
			return Convert.ToBase64String(bytes);
		}

		/// <summary>Hex digest of salt + password with the named algorithm (MD5, SHA1, SHA256, SHA512).</summary>
		public static string HashPassword(string password, string salt, string hashType)
		{
			using (var algorithm = HashAlgorithm.Create(string.IsNullOrEmpty(hashType) ? "SHA256" : hashType))
			{
				if (algorithm == null)
				{
					throw new ArgumentException("Unknown hash type: " + hashType, nameof(hashType));
				}

				byte[] hash = algorithm.ComputeHash(Encoding.UTF8.GetBytes((salt ?? string.Empty) + (password ?? string.Empty)));
				return string.Concat(hash.Select(b => b.ToString("x2")));
			}
		}

		/// <summary>AES-256-CBC with a key derived from the pass phrase (PBKDF2); salt and IV lead the Base64 result.</summary>
		public static string Encrypt(string plainText, string passPhrase)
		{
			byte[] salt = new byte[16];
			using (var rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(salt);
			}

			using (var derive = new Rfc2898DeriveBytes(passPhrase ?? string.Empty, salt, 10000))
			using (var aes = Aes.Create())
			{
				aes.Key = derive.GetBytes(32);
				aes.GenerateIV();
				using (var memory = new MemoryStream())
				{
					memory.Write(salt, 0, salt.Length);
					memory.Write(aes.IV, 0, aes.IV.Length);
					using (var crypto = new CryptoStream(memory, aes.CreateEncryptor(), CryptoStreamMode.Write))
					{
						byte[] data = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
						crypto.Write(data, 0, data.Length);
					}
					return Convert.ToBase64String(memory.ToArray());
				}
			}
		}

		public static string Decrypt(string cipherText, string passPhrase)
		{
			byte[] all = Convert.FromBase64String(cipherText);
			byte[] salt = all.Take(16).ToArray();
			byte[] iv = all.Skip(16).Take(16).ToArray();
			using (var derive = new Rfc2898DeriveBytes(passPhrase ?? string.Empty, salt, 10000))
			using (var aes = Aes.Create())
			{
				aes.Key = derive.GetBytes(32);
				aes.IV = iv;
				using (var decryptor = aes.CreateDecryptor())
				{
					byte[] plain = decryptor.TransformFinalBlock(all, 32, all.Length - 32);
					return Encoding.UTF8.GetString(plain);
				}
			}
		}

		/// <summary>
		/// Gibberish-AES (the JavaScript library the HTML export decrypts with): OpenSSL "Salted__" format,
		/// AES-256-CBC, key and IV from MD5 (EVP_BytesToKey), Base64.
		/// </summary>
		public static string GibberishAesEncrypt(string plainText, string password)
		{
			byte[] salt = new byte[8];
			using (var rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(salt);
			}

			byte[] pass = Encoding.UTF8.GetBytes(password ?? string.Empty);
			byte[] keyIv = new byte[48];
			byte[] previous = new byte[0];
			using (var md5 = MD5.Create())
			{
				for (int offset = 0; offset < keyIv.Length; offset += 16)
				{
					previous = md5.ComputeHash(previous.Concat(pass).Concat(salt).ToArray());
					Buffer.BlockCopy(previous, 0, keyIv, offset, 16);
				}
			}

			using (var aes = Aes.Create())
			{
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;
				aes.Key = keyIv.Take(32).ToArray();
				aes.IV = keyIv.Skip(32).ToArray();
				using (var encryptor = aes.CreateEncryptor())
				{
					byte[] data = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
					byte[] cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
					byte[] result = Encoding.ASCII.GetBytes("Salted__").Concat(salt).Concat(cipher).ToArray();
					return Convert.ToBase64String(result, Base64FormattingOptions.InsertLineBreaks);
				}
			}
		}
	}
}
