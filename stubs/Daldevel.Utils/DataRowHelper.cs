// Stands in for Daldevel.Utils' DataRowHelper: typed reads of a DataRow's columns (a missing column or DBNull gives the default).
using System;
using System.Data;

namespace Daldevel.Utils
{
	public static class DataRowHelper
	{
		private static object GetValue(DataRow row, string field)
		{
			if (row == null || row.Table == null || !row.Table.Columns.Contains(field))
			{
				return null;
			}

			var value = row[field];
			return value == DBNull.Value ? null : value;
		}

		public static string GetStringField(this DataRow row, string field)
		{
			var value = GetValue(row, field);
			return value == null ? null : Convert.ToString(value);
		}

		public static int GetIntField(this DataRow row, string field, int defaultValue)
		{
			var value = GetValue(row, field);
			return value == null ? defaultValue : Convert.ToInt32(value);
		}

		public static bool GetBoolField(this DataRow row, string field, bool defaultValue)
		{
			var value = GetValue(row, field);
			if (value == null)
			{
				return defaultValue;
			}

			if (value is string text)
			{
				bool parsed;
				return bool.TryParse(text, out parsed) ? parsed : text.Trim() != "0";
			}

			return Convert.ToBoolean(value);
		}

		public static Guid GetGuidField(this DataRow row, string field)
		{
			return GetNullableGuidField(row, field) ?? Guid.Empty;
		}

		public static Guid? GetNullableGuidField(this DataRow row, string field)
		{
			var value = GetValue(row, field);
			if (value == null)
			{
				return null;
			}

			if (value is Guid guid)
			{
				return guid;
			}

			if (value is byte[] bytes && bytes.Length == 16)
			{
				return new Guid(bytes);
			}

			Guid parsed;
			return Guid.TryParse(Convert.ToString(value), out parsed) ? parsed : (Guid?)null;
		}
	}
}
