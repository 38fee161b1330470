// Stands in for the 1Password vendor SDK: the keychain, item, account and vault types the program's signatures name.
using System;
using System.Collections.Generic;

namespace OnePassword
{
	/// <summary>A local 1Password keychain (a vault file) and the items read from it.</summary>
	public class Keychain
	{
		public Keychain(string path)
		{
			Path = path;
			Items = new List<KeychainItem>();
		}

		public string Path { get; private set; }

		public List<KeychainItem> Items { get; private set; }
	}

	/// <summary>One item of a keychain.</summary>
	public class KeychainItem
	{
		public string Uuid { get; set; }

		public string Title { get; set; }

		public string Id
		{
			get { return Uuid; }
		}

		public string Name
		{
			get { return Title; }
		}
	}

	/// <summary>A 1Password web account.</summary>
	public class Account
	{
		public string Uuid { get; set; }

		public string Id
		{
			get { return Uuid; }
		}

		public string Name { get; set; }

		public string Url { get; set; }

		public string Email { get; set; }
	}

	/// <summary>A vault of a 1Password web account.</summary>
	public class Vault
	{
		public string Uuid { get; set; }

		public string Name { get; set; }

		public Account Account { get; set; }
	}

	public static class Client
	{
		private const string Alphabet = "abcdefghijklmnopqrstuvwxyz234567";

		/// <summary>A new item id in 1Password's form: 26 lower-case base32 characters from 128 random bits.</summary>
		public static string GenerateRandomUuid()
		{
			var bytes = Guid.NewGuid().ToByteArray();
			var chars = new char[26];
			int buffer = 0, bits = 0, index = 0;

			foreach (var b in bytes)
			{
				buffer = (buffer << 8) | b;
				bits += 8;

				while (bits >= 5)
				{
					chars[index++] = Alphabet[(buffer >> (bits - 5)) & 31];
					bits -= 5;
				}
			}

			if (bits > 0)
			{
				chars[index++] = Alphabet[(buffer << (5 - bits)) & 31];
			}

			return new string(chars, 0, index);
		}
	}
}

namespace OnePassword.Ui
{
	/// <summary>The second-factor code the user types for a 1Password sign-in.</summary>
	public class Passcode
	{
		public Passcode()
		{
		}

		public Passcode(string code, bool rememberMe)
		{
			Code = code;
			RememberMe = rememberMe;
		}

		public string Code { get; set; }

		public bool RememberMe { get; set; }

		public bool Canceled { get; set; }
	}
}
