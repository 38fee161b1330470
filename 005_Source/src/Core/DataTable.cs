// Core.DataTable: the table of rows that the list pickers show (screens, templates); a System.Data table.
namespace Core
{
	public class DataTable : System.Data.DataTable
	{
		public DataTable()
		{
		}

		public DataTable(string tableName)
			: base(tableName)
		{
		}
	}
}
