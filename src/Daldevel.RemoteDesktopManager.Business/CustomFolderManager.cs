using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	public abstract class CustomFolderManager
	{
		protected CustomFolderManager()
		{
		}

		/// <summary>The folders of the view.</summary>
		public abstract ICustomConnectionFolder[] Folders { get; }

		/// <summary>The folder that holds <paramref name="connection"/>; null when none does.</summary>
		public virtual ICustomConnectionFolder Find(Connection connection)
		{
			if (connection == null || Folders == null)
			{
				return null;
			}

			var id = connection.ID.ToString();
			return Folders.FirstOrDefault(f => f.IDs != null && f.IDs.Contains(id, StringComparer.OrdinalIgnoreCase));
		}
	}
}
