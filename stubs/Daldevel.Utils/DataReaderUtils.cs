// Stands in for Daldevel.Utils.DataReaderUtils (the maker's helpers that read typed columns from a data reader).
using System;
using System.Data;

namespace Daldevel.Utils
{
	public static class DataReaderUtils
	{
		/// <summary>The index of the named column, or -1 when the reader has no such column.</summary>
		public static int TryGetOrdinal(this IDataRecord reader, string name)
		{
			for (var i = 0; i < reader.FieldCount; i++)
			{
				if (string.Equals(reader.GetName(i), name, StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}

			return -1;
		}

		public static string ReadString(IDataRecord reader, int index)
		{
			return reader.IsDBNull(index) ? null : Convert.ToString(reader.GetValue(index));
		}

		public static Guid ReadGuid(IDataRecord reader, int index)
		{
			if (reader.IsDBNull(index))
			{
				return Guid.Empty;
			}

			object value = reader.GetValue(index);
			if (value is Guid)
			{
				return (Guid)value;
			}
			if (value is byte[] bytes && bytes.Length == 16)
			{
				return new Guid(bytes);
			}

			Guid guid;
			return Guid.TryParse(Convert.ToString(value), out guid) ? guid : Guid.Empty;
		}

		public static int ReadInt(IDataRecord reader, int index, int defaultValue = 0)
		{
			return reader.IsDBNull(index) ? defaultValue : Convert.ToInt32(reader.GetValue(index));
		}

		public static T ReadEnum<T>(IDataRecord reader, int index) where T : struct
		{
			if (reader.IsDBNull(index))
			{
				return default(T);
			}

			object value = reader.GetValue(index);
			if (value is string text)
			{
				T parsed;
				return Enum.TryParse(text, true, out parsed) ? parsed : default(T);
			}
			return (T)Enum.ToObject(typeof(T), Convert.ToInt64(value));
		}

		public static DateTime ReadDateTime(IDataRecord reader, int index)
		{
			return reader.IsDBNull(index) ? DateTime.MinValue : Convert.ToDateTime(reader.GetValue(index));
		}

		public static DateTime? ReadNullableDateTime(IDataRecord reader, int index)
		{
			return reader.IsDBNull(index) ? (DateTime?)null : Convert.ToDateTime(reader.GetValue(index));
		}
	}
}
