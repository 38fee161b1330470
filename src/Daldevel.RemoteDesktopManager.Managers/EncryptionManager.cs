using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class EncryptionManager
	{
		private const int Iterations = 10000;

		private const int IvSize = 16;

		private const int MacSize = 32;

		private static readonly byte[] BasicSalt = Encoding.UTF8.GetBytes("Daldevel.RemoteDesktopManager.Basic");

		// The keys derived from a passphrase and a salt, kept for the run: each entry of a data source is read with the
		// same ones, and deriving them anew (PBKDF2) for each entry made a data source of a few dozen entries open in seconds.
		private static readonly ConcurrentDictionary<string, byte[][]> DerivedKeys = new ConcurrentDictionary<string, byte[][]>();

		public static string CalculateMD5(byte[] data)
		{
			using (var md5 = MD5.Create())
			{
				return ToHex(md5.ComputeHash(data ?? new byte[0]));
			}
		}

		public static string CalculateMD5(string value)
		{
			return CalculateMD5(Encoding.UTF8.GetBytes(value ?? string.Empty));
		}

		/// <summary>Hex digest of salt and password with the named algorithm (the legacy form of user passwords).</summary>
		public static string HashPassword(string password, string salt, string hashType)
		{
			return Daldevel.Utils.EncryptionUtils.HashPassword(password, salt, hashType);
		}

		public static string CreateHash(string value)
		{
			using (var sha = SHA256.Create())
			{
				return ToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty)));
			}
		}

		public static byte[] GenerateKey()
		{
			return GenerateRandom(32);
		}

		public static string EncryptBasic(string plainText, string passPhrase)
		{
			return plainText == null ? null : Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(plainText), passPhrase, BasicSalt));
		}

		public static byte[] EncryptBasic(byte[] data, string passPhrase)
		{
			return data == null ? null : Encrypt(data, passPhrase, BasicSalt);
		}

		public static Stream EncryptBasic(Stream plainText, string passPhrase)
		{
			using (var buffer = new MemoryStream())
			{
				plainText.CopyTo(buffer);
				return new MemoryStream(Encrypt(buffer.ToArray(), passPhrase, BasicSalt));
			}
		}

		public static string DecryptBasic(string cipherText, string passPhrase)
		{
			return string.IsNullOrEmpty(cipherText) ? cipherText : Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(cipherText), passPhrase, BasicSalt));
		}

		public static byte[] DecryptBasic(byte[] data, string passPhrase)
		{
			return data == null ? null : Decrypt(data, passPhrase, BasicSalt);
		}

		public static string EncryptWithSalt(string plainText, string passPhrase, string saltValue)
		{
			return plainText == null ? null : Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(plainText), passPhrase, SaltBytes(saltValue)));
		}

		public static byte[] EncryptWithSalt(byte[] plainText, string passPhrase, string saltValue)
		{
			return plainText == null ? null : Encrypt(plainText, passPhrase, SaltBytes(saltValue));
		}

		public static string DecryptWithSalt(string cipherText, string passPhrase, string saltValue)
		{
			return string.IsNullOrEmpty(cipherText) ? cipherText : Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(cipherText), passPhrase, SaltBytes(saltValue)));
		}

		public static byte[] DecryptWithSalt(byte[] cipherText, string passPhrase, string saltValue)
		{
			return cipherText == null ? null : Decrypt(cipherText, passPhrase, SaltBytes(saltValue));
		}

		public static T LoadObjectFromEncryptedFile<T>(string fileName, bool createAnInstanceIfNotExists, string machineName = null)
		{
			if (!File.Exists(fileName))
			{
				return createAnInstanceIfNotExists ? Activator.CreateInstance<T>() : default(T);
			}

			var lines = File.ReadAllLines(fileName);
			var salt = lines.Length > 0 ? lines[0] : string.Empty;
			var cipherText = lines.Length > 1 ? lines[1] : string.Empty;
			var text = DecryptWithSalt(cipherText, MachinePassPhrase(machineName), salt);
			return SerializationManager.LoadObjectFromString<T>(text);
		}

		public static void SaveObjectToEncryptedFile(string fileName, object value, string salt, bool ntfsEncrypt)
		{
			var text = SerializationManager.SaveObjectToString(value);
			salt = salt ?? string.Empty;
			File.WriteAllLines(fileName, new[] { salt, EncryptWithSalt(text, MachinePassPhrase(null), salt) });
		}

		private static byte[] Encrypt(byte[] plainText, string passPhrase, byte[] salt)
		{
			byte[] encryptionKey;
			byte[] macKey;
			DeriveKeys(passPhrase, salt, out encryptionKey, out macKey);

			using (var aes = Aes.Create())
			{
				aes.KeySize = 256;
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;
				aes.Key = encryptionKey;
				aes.GenerateIV();

				byte[] cipher;
				using (var encryptor = aes.CreateEncryptor())
				{
					cipher = encryptor.TransformFinalBlock(plainText, 0, plainText.Length);
				}

				var body = aes.IV.Concat(cipher).ToArray();
				using (var hmac = new HMACSHA256(macKey))
				{
					return body.Concat(hmac.ComputeHash(body)).ToArray();
				}
			}
		}

		private static byte[] Decrypt(byte[] data, string passPhrase, byte[] salt)
		{
			if (data.Length < IvSize + MacSize)
			{
				throw new CryptographicException("The data is not encrypted or is damaged.");
			}

			byte[] encryptionKey;
			byte[] macKey;
			DeriveKeys(passPhrase, salt, out encryptionKey, out macKey);

			var body = data.Take(data.Length - MacSize).ToArray();
			using (var hmac = new HMACSHA256(macKey))
			{
				if (!FixedTimeEquals(hmac.ComputeHash(body), data.Skip(data.Length - MacSize).ToArray()))
				{
					throw new CryptographicException("The key is wrong or the data is damaged.");
				}
			}

			using (var aes = Aes.Create())
			{
				aes.KeySize = 256;
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;
				aes.Key = encryptionKey;
				aes.IV = body.Take(IvSize).ToArray();

				using (var decryptor = aes.CreateDecryptor())
				{
					return decryptor.TransformFinalBlock(body, IvSize, body.Length - IvSize);
				}
			}
		}

		private static void DeriveKeys(string passPhrase, byte[] salt, out byte[] encryptionKey, out byte[] macKey)
		{
			if (string.IsNullOrEmpty(passPhrase))
			{
				throw new ArgumentException("A passphrase is required.", nameof(passPhrase));
			}

			var keys = DerivedKeys.GetOrAdd(passPhrase + "\0" + Convert.ToBase64String(salt), _ =>
			{
				using (var kdf = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
				{
					return new[] { kdf.GetBytes(32), kdf.GetBytes(32) };
				}
			});
			encryptionKey = keys[0];
			macKey = keys[1];
		}

		private static byte[] SaltBytes(string saltValue)
		{
			var salt = Encoding.UTF8.GetBytes(saltValue ?? string.Empty);
			return salt.Length >= 8 ? salt : BasicSalt.Concat(salt).ToArray();
		}

		private static string MachinePassPhrase(string machineName)
		{
			return "RemoteDesktopManager@" + (string.IsNullOrEmpty(machineName) ? Environment.MachineName : machineName) + "/" + Environment.UserName;
		}

		private static byte[] GenerateRandom(int size)
		{
			var bytes = new byte[size];
			using (var random = RandomNumberGenerator.Create())
			{
				random.GetBytes(bytes);
			}

			return bytes;
		}

		private static bool FixedTimeEquals(byte[] left, byte[] right)
		{
			if (left.Length != right.Length)
			{
				return false;
			}

			var difference = 0;
			for (var i = 0; i < left.Length; i++)
			{
				difference |= left[i] ^ right[i];
			}

			return difference == 0;
		}

		private static string ToHex(byte[] bytes)
		{
			return string.Concat(bytes.Select(b => b.ToString("x2")));
		}
	}
}
