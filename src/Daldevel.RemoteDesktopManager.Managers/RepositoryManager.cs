using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class RepositoryManager
	{
		/// <summary>
		/// The default vault, the one of every entry that names none.
		/// </summary>
		public static readonly Guid GlobalRepositoryID = Guid.Empty;

		/// <summary>
		/// No vault at all (an entry outside every vault).
		/// </summary>
		public static readonly Guid NoneRepositoryID = new Guid("ffffffff-ffff-ffff-ffff-ffffffffffff");

		private static RepositoryEntity[] repositories;

		public static event EventHandler RepositoryChanged;

		#region Properties

		public static string DefaultRepositoryIDString
		{
			get { return GlobalRepositoryID.ToString(); }
		}

		public static bool IsSupported
		{
			get { return SecurityManager.IsRepositorySupported; }
		}

		/// <summary>
		/// Going offline keeps the current vault (the cache holds it).
		/// </summary>
		public static bool KeepOfflineMode
		{
			get { return IsSupported && OfflineManager.OfflineModeAvailable(ConnectionManager.DataSource); }
		}

		public static RepositoryEntity[] Repositories
		{
			get
			{
				if (repositories == null)
				{
					Refresh(false);
				}

				return repositories;
			}
		}

		public static bool HasMultipleRepositories
		{
			get { return Repositories.Length > 1; }
		}

		/// <summary>
		/// The ID of the vault the user works in.
		/// </summary>
		public static string RepositoryID
		{
			get
			{
				var dataSource = ConnectionManager.DataSource;
				return dataSource != null && !string.IsNullOrEmpty(dataSource.RepositoryID) ? dataSource.RepositoryID : DefaultRepositoryIDString;
			}
		}

		public static RepositoryEntity Repository
		{
			get { return Find(ToGuid(RepositoryID)) ?? Repositories.First(); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads the list of vaults again; the forced refresh also forgets the cached one.
		/// </summary>
		public static void Refresh(bool force)
		{
			var known = IsSupported ? OfflineManager.GetOfflineRepositories() : new RepositoryEntity[0];
			var list = known.ToList();

			if (list.All(r => r.ID != GlobalRepositoryID))
			{
				list.Insert(0, new RepositoryEntity { ID = GlobalRepositoryID, Name = "Default", Description = string.Empty });
			}

			repositories = list.ToArray();
		}

		public static void ResetCache()
		{
			repositories = null;
		}

		public static RepositoryEntity[] GetAllRepositories()
		{
			return Repositories;
		}

		public static string GetRepositoryName(Guid repositoryID)
		{
			var repository = Find(repositoryID);
			return repository != null ? repository.Name : string.Empty;
		}

		public static bool HasAccessToRepository(string repositoryID)
		{
			return string.IsNullOrEmpty(repositoryID) || Find(ToGuid(repositoryID)) != null;
		}

		public static bool IsCurrentRepository(string dataSourceID, string repositoryID)
		{
			return string.Equals(dataSourceID, DataSourceManager.DataSourceID, StringComparison.OrdinalIgnoreCase)
				&& ToGuid(repositoryID) == ToGuid(RepositoryID);
		}

		public static bool IsCurrentRepository(string dataSourceID, Guid repositoryID)
		{
			return IsCurrentRepository(dataSourceID, repositoryID.ToString());
		}

		/// <summary>
		/// Works in another vault: its entries are read; false when the data source has no such vault.
		/// </summary>
		public static bool ChangeRepository(Guid repositoryID)
		{
			var dataSource = ConnectionManager.DataSource;

			if (dataSource == null || Find(repositoryID) == null)
			{
				return false;
			}

			if (ToGuid(RepositoryID) == repositoryID)
			{
				return true;
			}

			dataSource.RepositoryID = repositoryID.ToString();
			ConnectionManager.Connections = dataSource.IsOffline ? OfflineManager.PreloadConnections(dataSource).Where(c => ToGuid(c.RepositoryID) == repositoryID).ToArray() : dataSource.GetConnections();
			InvokeRepositoryChanged(null);
			return true;
		}

		public static void InvokeRepositoryChanged(object sender)
		{
			if (RepositoryChanged != null)
			{
				RepositoryChanged(sender, EventArgs.Empty);
			}
		}

		public static bool IsRepositoryEmpty(Guid repositoryID)
		{
			return !ConnectionManager.Connections.Any(c => ToGuid(c.RepositoryID) == repositoryID);
		}

		public static bool RepositoryNameExists(string name, string repositoryId, ISecurityManager manager)
		{
			var id = ToGuid(repositoryId);
			return Repositories.Any(r => r.ID != id && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Adds or renames a vault of a data source that has vaults.
		/// </summary>
		public static SaveDataRowResult SaveRepository(RepositoryEntity repository)
		{
			if (repository == null || !IsSupported || !SecurityManager.IsAdministrator || string.IsNullOrWhiteSpace(repository.Name))
			{
				return SaveDataRowResult.Fail;
			}

			var list = Repositories.Where(r => r.ID != repository.ID).ToList();
			var isNew = list.Count == Repositories.Length;
			list.Add(repository);
			OfflineManager.SaveOfflineRepositories(list.ToArray());
			repositories = list.ToArray();
			return isNew ? SaveDataRowResult.Created : SaveDataRowResult.Updated;
		}

		/// <summary>
		/// Removes an empty vault, or one whose entries go to another vault; never the default one.
		/// </summary>
		public static bool DeleteRepository(Guid repositoryID, Guid? newRepositoryID)
		{
			if (!IsSupported || !SecurityManager.IsAdministrator || repositoryID == GlobalRepositoryID || Find(repositoryID) == null)
			{
				return false;
			}

			if (!IsRepositoryEmpty(repositoryID))
			{
				if (!newRepositoryID.HasValue || Find(newRepositoryID.Value) == null || ConnectionManager.DataSource == null)
				{
					return false;
				}

				foreach (var connection in ConnectionManager.Connections.Where(c => ToGuid(c.RepositoryID) == repositoryID))
				{
					connection.RepositoryID = newRepositoryID.Value.ToString();
					ConnectionManager.DataSource.SaveConnection(connection);
				}
			}

			repositories = Repositories.Where(r => r.ID != repositoryID).ToArray();
			OfflineManager.SaveOfflineRepositories(repositories);

			if (ToGuid(RepositoryID) == repositoryID)
			{
				ChangeRepository(newRepositoryID ?? GlobalRepositoryID);
			}

			return true;
		}

		private static RepositoryEntity Find(Guid repositoryID)
		{
			return Repositories.FirstOrDefault(r => r.ID == repositoryID);
		}

		private static Guid ToGuid(string value)
		{
			Guid id;
			return Guid.TryParse(value, out id) ? id : GlobalRepositoryID;
		}

		#endregion
	}
}
