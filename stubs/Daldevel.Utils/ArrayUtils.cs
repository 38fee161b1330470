// Stands in for Daldevel.Utils.ArrayUtils (the maker's array and collection helpers).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.Utils
{
	public static class ArrayUtils
	{
		public static readonly string[] Empty = new string[0];

		public static bool IsNullOrEmpty<T>(T[] array)
		{
			return array == null || array.Length == 0;
		}

		public static bool IsNullOrEmpty<T>(ICollection<T> collection)
		{
			return collection == null || collection.Count == 0;
		}

		public static bool IsNullOrEmpty<T>(IEnumerable<T> items)
		{
			return items == null || !items.Any();
		}

		public static bool IsNullOrEmpty(IEnumerable items)
		{
			return items == null || !items.GetEnumerator().MoveNext();
		}

		public static bool IsNotEmpty<T>(T[] array)
		{
			return !IsNullOrEmpty(array);
		}

		public static T[] Skip<T>(T[] array, int count)
		{
			if (array == null || count >= array.Length)
			{
				return new T[0];
			}
			return array.Skip(count).ToArray();
		}

		public static string GetString(char[] chars)
		{
			return chars == null ? string.Empty : new string(chars);
		}
	}
}
