// Stands in for the extension methods of Daldevel.Utils (strings, secure strings, collections, dictionaries).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;

namespace Daldevel.Utils
{
	public static class StringExtensions
	{
		public static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		public static bool IsNotNullOrEmpty(this string value)
		{
			return !string.IsNullOrEmpty(value);
		}

		public static string NullToEmpty(this string value)
		{
			return value ?? string.Empty;
		}

		public static string HtmlEncode(this string value)
		{
			return WebUtility.HtmlEncode(value ?? string.Empty);
		}

		/// <summary>Removes the characters that a file or folder name may not hold.</summary>
		public static string TrimIllegalPathChars(this string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			return new string(value.Where(c => c >= 32 && System.Array.IndexOf(System.IO.Path.GetInvalidPathChars(), c) < 0).ToArray());
		}

		public static SecureString ToSecureString(this string value)
		{
			return StringUtils.ToSecureString(value);
		}

		/// <summary>The text ending with the given suffix (added when missing).</summary>
		public static string EnsureTraillingString(this string value, string suffix)
		{
			value = value ?? string.Empty;
			return string.IsNullOrEmpty(suffix) || value.EndsWith(suffix, StringComparison.Ordinal) ? value : value + suffix;
		}

		/// <summary>The GUID the text holds, or null when it holds none.</summary>
		public static Guid? ToGuidNullable(this string value)
		{
			Guid guid;
			return Guid.TryParse(value, out guid) ? guid : (Guid?)null;
		}
	}

	public static class ObjectExtensions
	{
		/// <summary>The GUID the value holds (a Guid or its text), else Guid.Empty.</summary>
		public static Guid ToGuid(this object value)
		{
			return StringUtils.ToGuid(value);
		}
	}

	public static class SecureStringExtensions
	{
		public static string FromSecureString(this SecureString value)
		{
			return StringUtils.FromSecureString(value);
		}

		public static bool IsNullOrEmpty(this SecureString value)
		{
			return value == null || value.Length == 0;
		}
	}

	public static class CollectionExtensions
	{
		public static bool IsNullOrEmpty<T>(this T[] array)
		{
			return array == null || array.Length == 0;
		}

		public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
		{
			return collection == null || collection.Count == 0;
		}

		public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
		{
			return items == null || !items.Any();
		}

		public static bool IsNullOrEmpty(this IEnumerable items)
		{
			return items == null || !items.GetEnumerator().MoveNext();
		}

		/// <summary>Runs the action on each item; returns the items, for chaining.</summary>
		public static IEnumerable<T> ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			if (items == null)
			{
				return items;
			}

			foreach (var item in items)
			{
				action(item);
			}

			return items;
		}

		public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
		{
			dictionary[key] = value;
		}
	}

	public static class ByteArrayExtensions
	{
		/// <summary>The bytes as upper-case hexadecimal digits, two per byte.</summary>
		public static string ByteArrayToHexString(this byte[] bytes)
		{
			if (bytes == null)
			{
				return string.Empty;
			}

			return BitConverter.ToString(bytes).Replace("-", string.Empty);
		}

		/// <summary>The bytes as lower-case hexadecimal digits, two per byte.</summary>
		public static string ToHex(this byte[] bytes)
		{
			return ByteArrayToHexString(bytes).ToLowerInvariant();
		}
	}

	public static class TextExtensions
	{
		/// <summary>The lines of the text, whatever the line ends (CR LF, LF or CR).</summary>
		public static string[] SplitLines(this string value)
		{
			if (value == null)
			{
				return new string[0];
			}

			return value.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
		}
	}
}
