using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class TodoManager
	{
		/// <summary>True when the current data source keeps to-dos.</summary>
		public static bool IsSupported
		{
			get
			{
				var dataSource = ConnectionManager.DataSource;
				return dataSource != null && dataSource.Todo.IsSupported;
			}
		}

		/// <summary>Saves the to-do in the current data source, attached to the entry when one is given.</summary>
		public static void SaveTodoEntity(Connection connection, TodoEntity todo)
		{
			if (todo == null || !IsSupported)
			{
				return;
			}

			if (connection != null)
			{
				todo.ConnectionID = connection.ID;
			}

			ConnectionManager.DataSource.Todo.SaveTodo(todo);
		}
	}
}
