using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The file format of an export of entries.
	/// </summary>
	public enum ConnectionExportType
	{
		Csv,
		Html,
		Pdf
	}

	/// <summary>
	/// Which entries an export takes.
	/// </summary>
	public enum ExportConnectionsMode
	{
		Selected,
		All
	}

	public enum ExportDocumentResult
	{
		NoError,
		Cancel,
		Error
	}

	/// <summary>
	/// How a new entry is added: plainly, then opened, as a child of the selection, or only imported.
	/// </summary>
	public enum AddConnectionType
	{
		New,
		NewAndConnect,
		DuplicateAsChild,
		ImportOnly
	}

	/// <summary>
	/// What a macro/script tool gave back when it ran.
	/// </summary>
	public class ToolExecuteResult
	{
		public bool Success { get; set; }

		public string Output { get; set; }
	}

	/// <summary>
	/// A change of structure over the selected entries (merge, split, move into a new parent...): it works out the
	/// entries to add, edit and delete, which ActionManager.ExecuteRefactoring then saves in one batch.
	/// </summary>
	public abstract class RefactoringAction
	{
		private readonly List<Connection> added = new List<Connection>();
		private readonly List<Connection> edited = new List<Connection>();
		private readonly List<Connection> deleted = new List<Connection>();
		private readonly List<Connection> toSelect = new List<Connection>();

		public Connection[] AddedConnection
		{
			get { return added.ToArray(); }
		}

		public Connection[] EditedConnection
		{
			get { return edited.ToArray(); }
		}

		public Connection[] DeletedConnection
		{
			get { return deleted.ToArray(); }
		}

		public Connection[] ToSelectConnection
		{
			get { return toSelect.ToArray(); }
		}

		/// <summary>
		/// Works out the changes for the given entries; false when there is nothing to do.
		/// </summary>
		public bool Execute(Connection[] connections)
		{
			added.Clear();
			edited.Clear();
			deleted.Clear();
			toSelect.Clear();

			if (connections == null || connections.Length == 0)
			{
				return false;
			}

			Refactor(connections);
			return added.Count + edited.Count + deleted.Count > 0;
		}

		protected abstract void Refactor(Connection[] connections);

		protected void Add(Connection connection)
		{
			added.Add(connection);
			toSelect.Add(connection);
		}

		protected void Edit(Connection connection)
		{
			edited.Add(connection);
			toSelect.Add(connection);
		}

		protected void Delete(Connection connection)
		{
			deleted.Add(connection);
		}
	}
}
