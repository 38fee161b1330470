// Stands in for Daldevel.Protocols' SecretString: a password handed to a protocol client, kept apart from plain strings.
using System;

namespace Daldevel.Protocols
{
	public sealed class SecretString
	{
		private readonly char[] m_chars;

		public SecretString(string value)
		{
			m_chars = (value ?? string.Empty).ToCharArray();
		}

		public int Length
		{
			get { return m_chars.Length; }
		}

		public bool IsEmpty
		{
			get { return m_chars.Length == 0; }
		}

		// The clear text, for the protocol that sends it.
		public string Reveal()
		{
			return new string(m_chars);
		}

		public override string ToString()
		{
			return new string('*', m_chars.Length);
		}

		public static bool IsNullOrEmpty(SecretString value)
		{
			return value == null || value.IsEmpty;
		}
	}

	public static class SecretStringUtils
	{
		public static SecretString FromString(string value)
		{
			return new SecretString(value);
		}

		public static SecretString ToSecretString(this string value)
		{
			return new SecretString(value);
		}

		internal static string ToPlain(this SecretString value)
		{
			return value == null ? string.Empty : value.Reveal();
		}
	}
}
