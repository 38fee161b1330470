using System;
using System.Collections.Generic;
using System.Linq;

namespace Core
{
	public class DataTable
	{
		public DataTable()
			: this(string.Empty)
		{
		}

		public DataTable(string tableName)
		{
			TableName = tableName;
			Columns = new DataColumnCollection();
			Rows = new DataRowCollection(this);
		}

		public string TableName { get; set; }

		public DataColumnCollection Columns { get; private set; }

		public DataRowCollection Rows { get; private set; }

		public DataRow NewRow()
		{
			return new DataRow(this);
		}
	}

	public class DataColumn
	{
		public DataColumn(string columnName)
			: this(columnName, typeof(string))
		{
		}

		public DataColumn(string columnName, Type dataType)
		{
			ColumnName = columnName;
			DataType = dataType ?? typeof(string);
		}

		public string ColumnName { get; set; }

		public Type DataType { get; set; }

		/// <summary>
		/// The value as this column holds it (a string column keeps the text of what it is given).
		/// </summary>
		internal object ToColumnValue(object value)
		{
			if (value == null || DataType == typeof(object) || DataType.IsInstanceOfType(value))
			{
				return value;
			}

			if (DataType == typeof(string))
			{
				return value.ToString();
			}

			return value is IConvertible ? Convert.ChangeType(value, DataType) : value;
		}

		public override string ToString()
		{
			return ColumnName;
		}
	}

	public class DataColumnCollection : List<DataColumn>
	{
		public DataColumn Add(string columnName)
		{
			var column = new DataColumn(columnName);
			Add(column);
			return column;
		}

		public DataColumn Add(string columnName, Type dataType)
		{
			var column = new DataColumn(columnName, dataType);
			Add(column);
			return column;
		}

		public DataColumn this[string columnName]
		{
			get { return this.FirstOrDefault(c => string.Equals(c.ColumnName, columnName, StringComparison.OrdinalIgnoreCase)); }
		}

		public int IndexOf(string columnName)
		{
			return FindIndex(c => string.Equals(c.ColumnName, columnName, StringComparison.OrdinalIgnoreCase));
		}

		public bool Contains(string columnName)
		{
			return IndexOf(columnName) >= 0;
		}
	}

	public class DataRow
	{
		private readonly object[] _values;

		internal DataRow(DataTable table)
		{
			Table = table;
			_values = new object[table.Columns.Count];
		}

		public DataTable Table { get; private set; }

		public object[] ItemArray
		{
			get { return (object[])_values.Clone(); }
			set
			{
				for (var i = 0; i < _values.Length; i++)
				{
					this[i] = value != null && i < value.Length ? value[i] : null;
				}
			}
		}

		public object this[int columnIndex]
		{
			get { return _values[columnIndex]; }
			set { _values[columnIndex] = Table.Columns[columnIndex].ToColumnValue(value); }
		}

		public object this[string columnName]
		{
			get { return _values[GetIndex(columnName)]; }
			set { this[GetIndex(columnName)] = value; }
		}

		public object this[DataColumn column]
		{
			get { return this[column.ColumnName]; }
			set { this[column.ColumnName] = value; }
		}

		private int GetIndex(string columnName)
		{
			var index = Table.Columns.IndexOf(columnName);
			if (index < 0)
			{
				throw new ArgumentException("Column '" + columnName + "' does not belong to table " + Table.TableName + ".");
			}

			return index;
		}
	}

	/// <summary>
	/// The rows of a table, in order; a row is added from its values, one per column.
	/// </summary>
	public class DataRowCollection : List<DataRow>
	{
		private readonly DataTable _table;

		internal DataRowCollection(DataTable table)
		{
			_table = table;
		}

		public DataRow Add(params object[] values)
		{
			if (values != null && values.Length == 1 && values[0] is DataRow)
			{
				base.Add((DataRow)values[0]);
				return (DataRow)values[0];
			}

			var row = _table.NewRow();
			row.ItemArray = values;
			base.Add(row);
			return row;
		}
	}
}
