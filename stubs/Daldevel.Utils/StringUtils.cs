// Stands in for Daldevel.Utils.StringUtils (the maker's string helpers).
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Daldevel.Utils
{
	public static class StringUtils
	{
		public static SecureString EmptySecureString
		{
			get
			{
				var value = new SecureString();
				value.MakeReadOnly();
				return value;
			}
		}

		public static bool IsNullOrEmpty(string value)
		{
			return string.IsNullOrEmpty(value);
		}

		public static bool IsNullOrEmpty(SecureString value)
		{
			return value == null || value.Length == 0;
		}

		public static string NullToEmpty(string value)
		{
			return value ?? string.Empty;
		}

		public static bool AreCaseInsensitiveEquals(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static string FromSecureString(SecureString value)
		{
			if (value == null || value.Length == 0)
			{
				return string.Empty;
			}

			IntPtr ptr = IntPtr.Zero;
			try
			{
				ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
				return Marshal.PtrToStringUni(ptr, value.Length);
			}
			finally
			{
				if (ptr != IntPtr.Zero)
				{
					Marshal.ZeroFreeGlobalAllocUnicode(ptr);
				}
			}
		}

		public static SecureString ToSecureString(string value)
		{
			var result = new SecureString();
			if (value != null)
			{
				foreach (char c in value)
				{
					result.AppendChar(c);
				}
			}
			return result;
		}

		public static string FormatByteToString(long bytes, bool showExactBytes = false)
		{
			string[] units = { "B", "KB", "MB", "GB", "TB", "PB" };
			double size = bytes;
			int unit = 0;
			while (Math.Abs(size) >= 1024 && unit < units.Length - 1)
			{
				size /= 1024;
				unit++;
			}

			string text = unit == 0
				? string.Format(CultureInfo.CurrentCulture, "{0} {1}", bytes, units[0])
				: string.Format(CultureInfo.CurrentCulture, "{0:0.##} {1}", size, units[unit]);

			if (showExactBytes && unit > 0)
			{
				text += string.Format(CultureInfo.CurrentCulture, " ({0:N0} B)", bytes);
			}
			return text;
		}

		public static string RemoveQuotes(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			string trimmed = value.Trim();
			if (trimmed.Length >= 2 && ((trimmed[0] == '"' && trimmed[trimmed.Length - 1] == '"') || (trimmed[0] == '\'' && trimmed[trimmed.Length - 1] == '\'')))
			{
				return trimmed.Substring(1, trimmed.Length - 2);
			}
			return trimmed;
		}

		public static string QuoteString(string value)
		{
			return "\"" + NullToEmpty(value).Replace("\"", "\\\"") + "\"";
		}

		public static string EnsureQuote(string value)
		{
			string text = NullToEmpty(value);
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
			{
				return text;
			}
			return "\"" + text + "\"";
		}

		/// <summary>Group paths use a backslash between levels; adds one at the end when missing.</summary>
		public static string EnsureTraillingSlash(string value)
		{
			string text = NullToEmpty(value);
			if (text.EndsWith("\\", StringComparison.Ordinal) || text.EndsWith("/", StringComparison.Ordinal))
			{
				return text;
			}
			return text + "\\";
		}

		public static string ReplaceFirst(string text, string search, string replace)
		{
			if (text == null || search == null)
			{
				return text;
			}

			int index = text.IndexOf(search, StringComparison.Ordinal);
			if (index < 0)
			{
				return text;
			}
			return text.Substring(0, index) + (replace ?? string.Empty) + text.Substring(index + search.Length);
		}

		public static bool IsHttp(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return false;
			}

			string text = value.Trim();
			return text.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || text.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Cuts the text at the first occurrence of the separator.</summary>
		public static string TrimAfter(string value, string separator, bool ignoreCase)
		{
			if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(separator))
			{
				return value;
			}

			int index = value.IndexOf(separator, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
			return index < 0 ? value : value.Substring(0, index);
		}

		public static bool IsGuid(string value)
		{
			Guid guid;
			return !string.IsNullOrEmpty(value) && Guid.TryParse(value, out guid);
		}

		public static Guid ToGuid(object value)
		{
			if (value == null)
			{
				return Guid.Empty;
			}
			if (value is Guid)
			{
				return (Guid)value;
			}

			Guid guid;
			return Guid.TryParse(value.ToString(), out guid) ? guid : Guid.Empty;
		}

		public static T ToEnum<T>(string value, T defaultValue) where T : struct
		{
			T result;
			if (!string.IsNullOrEmpty(value) && Enum.TryParse(value.Trim(), true, out result))
			{
				return result;
			}
			return defaultValue;
		}

		public static byte[] ToBytes(string value)
		{
			return Encoding.UTF8.GetBytes(NullToEmpty(value));
		}

		/// <summary>A hash that stays the same between runs and machines (FNV-1a over UTF-16 code units).</summary>
		public static int GetHashCode32(string value)
		{
			unchecked
			{
				uint hash = 2166136261;
				foreach (char c in NullToEmpty(value))
				{
					hash = (hash ^ (byte)c) * 16777619;
					hash = (hash ^ (byte)(c >> 8)) * 16777619;
				}
				return (int)hash;
			}
		}

		public static string FirstLine(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			int index = value.IndexOfAny(new[] { '\r', '\n' });
			return index < 0 ? value : value.Substring(0, index);
		}
	}
}
