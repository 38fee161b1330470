using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class GroupConnectionTypeManager
	{
		private const char Separator = '\\';

		private static GroupConnectionTypeDescriptor[] descriptors;

		/// <summary>
		/// One descriptor per folder type.
		/// </summary>
		public static GroupConnectionTypeDescriptor[] Descriptors
		{
			get
			{
				return descriptors ?? (descriptors = Enum.GetValues(typeof(GroupConnectionType))
					.Cast<GroupConnectionType>()
					.Select(t => new GroupConnectionTypeDescriptor(t, t.ToString(), "Group" + t))
					.ToArray());
			}
		}

		/// <summary>
		/// The folder paths that the loaded entries name but that no folder entry holds.
		/// </summary>
		public static int VirtualGroupCount
		{
			get
			{
				var connections = ConnectionManager.Connections;
				var folders = new HashSet<string>(connections.Where(IsFolder).Select(c => c.Group ?? string.Empty), StringComparer.OrdinalIgnoreCase);

				return connections.Where(c => c != null && !IsFolder(c))
					.SelectMany(c => ParentPaths(c.Group))
					.Distinct(StringComparer.OrdinalIgnoreCase)
					.Count(p => !folders.Contains(p));
			}
		}

		/// <summary>
		/// A folder path with backslashes, without blanks around its names nor empty names.
		/// </summary>
		public static string SanitizeGroup(string group)
		{
			if (string.IsNullOrEmpty(group))
			{
				return string.Empty;
			}

			var names = group.Replace('/', Separator)
				.Split(Separator)
				.Select(n => n.Trim())
				.Where(n => n.Length > 0);

			return string.Join(Separator.ToString(), names);
		}

		/// <summary>
		/// Puts the folder paths of the entry in their plain form; the main folder is the first one.
		/// </summary>
		public static void NormalizeGroup(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			connection.Group = SanitizeGroup(connection.Group);

			if (connection.Groups != null)
			{
				connection.Groups = connection.Groups.Select(SanitizeGroup)
					.Where(g => g.Length > 0)
					.Distinct(StringComparer.OrdinalIgnoreCase)
					.ToArray();
			}

			connection.GroupMain = string.IsNullOrEmpty(connection.GroupMain) ? connection.Group : SanitizeGroup(connection.GroupMain);
		}

		/// <summary>
		/// Takes a shortcut folder away from the entry (the entry stays in its other folders).
		/// </summary>
		public static void DeleteMultiGroups(Connection connection, string group)
		{
			if (connection == null || connection.Groups == null)
			{
				return;
			}

			var left = connection.Groups.Where(g => !string.Equals(g, group, StringComparison.OrdinalIgnoreCase)).ToArray();
			connection.Groups = left;

			if (string.Equals(connection.Group, group, StringComparison.OrdinalIgnoreCase) && left.Length > 0)
			{
				connection.Group = left[0];
			}

			if (string.Equals(connection.GroupMain, group, StringComparison.OrdinalIgnoreCase))
			{
				connection.GroupMain = connection.Group;
			}
		}

		/// <summary>
		/// Adds a shortcut folder to the entry: it then shows in that folder too (its main folder stays the first one).
		/// </summary>
		public static void MergeMultiGroups(Connection connection, string group)
		{
			if (connection == null)
			{
				return;
			}

			group = SanitizeGroup(group);
			var groups = new List<string>();
			if (connection.Groups != null && connection.Groups.Length > 0)
			{
				groups.AddRange(connection.Groups);
			}
			else
			{
				groups.Add(connection.Group ?? string.Empty);
			}

			if (!groups.Contains(group, StringComparer.OrdinalIgnoreCase))
			{
				groups.Add(group);
			}

			connection.Groups = groups.ToArray();
			NormalizeGroup(connection);
		}

		/// <summary>
		/// Takes away from the folder paths of the entries the folders above the selection, so that the selected
		/// entries and folders stand at the top (as a copy of the selection lists them).
		/// </summary>
		public static void TrimGroupsFromSelection(Connection[] connections, Connection[] selection)
		{
			if (connections == null || selection == null)
			{
				return;
			}

			// The folder that holds each selected item: its parent folder for a folder entry, its folder for an entry.
			var tops = selection.Where(c => c != null)
				.Select(c => IsFolder(c) ? ParentPath(c.Group) : SanitizeGroup(c.Group))
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.OrderBy(p => p.Length)
				.ToArray();

			foreach (var connection in connections.Where(c => c != null))
			{
				var group = SanitizeGroup(connection.Group);
				var top = tops.FirstOrDefault(p => p.Length == 0
					|| string.Equals(group, p, StringComparison.OrdinalIgnoreCase)
					|| group.StartsWith(p + Separator, StringComparison.OrdinalIgnoreCase));

				if (string.IsNullOrEmpty(top))
				{
					continue;
				}

				connection.Group = group.Substring(top.Length).TrimStart(Separator);
				connection.GroupMain = connection.Group;
			}
		}

		/// <summary>
		/// The folder entries above the entry, from the top one down to its own folder (the root entry first when asked;
		/// the entry itself last when it is a folder and asked).
		/// </summary>
		public static Connection[] GetInheritedGroups(Connection connection, bool includeRoot, bool includeSelf)
		{
			var result = new List<Connection>();

			if (connection == null)
			{
				return result.ToArray();
			}

			if (includeRoot)
			{
				var root = RootConnectionManager.RootConnection;

				if (root != null)
				{
					result.Add(root);
				}
			}

			var path = IsFolder(connection) ? ParentPath(connection.Group) : connection.Group;

			foreach (var parentPath in ParentPaths(path))
			{
				var folder = FindFolder(parentPath);

				if (folder != null && folder.ID != connection.ID)
				{
					result.Add(folder);
				}
			}

			if (includeSelf && IsFolder(connection))
			{
				result.Add(connection);
			}

			return result.ToArray();
		}

		/// <summary>
		/// Creates the folder entries that the entry's path names but that do not exist yet.
		/// </summary>
		public static void EnsureNonVirtualGroup(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			var path = IsFolder(connection) ? ParentPath(connection.Group) : connection.Group;

			foreach (var parentPath in ParentPaths(SanitizeGroup(path)))
			{
				if (FindFolder(parentPath) != null)
				{
					continue;
				}

				var folder = new Connection
				{
					ID = Guid.NewGuid(),
					ConnectionType = ConnectionType.Group,
					Name = parentPath.Substring(parentPath.LastIndexOf(Separator) + 1),
					Group = parentPath,
					RepositoryID = connection.RepositoryID,
				};

				if (ConnectionManager.DataSource != null)
				{
					ConnectionManager.DataSource.SaveConnection(folder);
				}

				ConnectionManager.RDMConnectionList.AddConnection(folder);
			}
		}

		private static bool IsFolder(Connection connection)
		{
			return connection != null && connection.ConnectionType == ConnectionType.Group;
		}

		private static Connection FindFolder(string path)
		{
			return ConnectionManager.Connections.FirstOrDefault(c => IsFolder(c) && string.Equals(SanitizeGroup(c.Group), path, StringComparison.OrdinalIgnoreCase));
		}

		private static string ParentPath(string path)
		{
			path = SanitizeGroup(path);
			var index = path.LastIndexOf(Separator);
			return index < 0 ? string.Empty : path.Substring(0, index);
		}

		// "A\B\C" gives "A", "A\B", "A\B\C".
		private static IEnumerable<string> ParentPaths(string path)
		{
			path = SanitizeGroup(path);

			if (path.Length == 0)
			{
				yield break;
			}

			var index = path.IndexOf(Separator);

			while (index >= 0)
			{
				yield return path.Substring(0, index);
				index = path.IndexOf(Separator, index + 1);
			}

			yield return path;
		}

		/// <summary>
		/// The path of the folder that holds this folder; empty for a folder at the root.
		/// </summary>
		public static string GetParentGroup(string group)
		{
			var path = SanitizeGroup(group);
			var index = path.LastIndexOf(Separator);
			return index < 0 ? string.Empty : path.Substring(0, index);
		}

		/// <summary>
		/// A folder has no action of its own on open: the program's default (show the folder) applies.
		/// </summary>
		public static OpenConnectionMode GetDefaultAction(Connection connection)
		{
			return OpenConnectionMode.Default;
		}
	}
}
