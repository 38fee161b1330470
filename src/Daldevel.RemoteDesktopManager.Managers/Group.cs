using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class Group
	{
		private readonly List<Group> children = new List<Group>();

		public string Name { get; set; } = string.Empty;

		public Group Parent { get; private set; }

		public IReadOnlyList<Group> Children
		{
			get { return children; }
		}

		/// <summary>The folder path ("A\B"); the root is empty.</summary>
		public string Path
		{
			get
			{
				if (Parent == null)
				{
					return string.Empty;
				}

				var parentPath = Parent.Path;
				return parentPath.Length == 0 ? Name : parentPath + "\\" + Name;
			}
		}

		/// <summary>The top of the tree this folder is in.</summary>
		public Group Root
		{
			get
			{
				var group = this;
				while (group.Parent != null)
				{
					group = group.Parent;
				}

				return group;
			}
		}

		/// <summary>Puts the folder in this one.</summary>
		public void Add(Group child)
		{
			if (child == null || children.Contains(child))
			{
				return;
			}

			if (child.Parent != null)
			{
				child.Parent.children.Remove(child);
			}

			child.Parent = this;
			children.Add(child);
		}

		/// <summary>This folder and all the folders under it, of the given kind.</summary>
		public IEnumerable<T> SubItemsAndThis<T>() where T : Group
		{
			if (this is T self)
			{
				yield return self;
			}

			foreach (var child in children)
			{
				foreach (var item in child.SubItemsAndThis<T>())
				{
					yield return item;
				}
			}
		}

		/// <summary>The folder at the path under this one, made when missing.</summary>
		public Group GetOrAdd(string path)
		{
			var group = this;
			foreach (var name in GroupConnectionTypeManager.SanitizeGroup(path).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var next = group.children.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
				if (next == null)
				{
					next = new Group { Name = name };
					group.Add(next);
				}

				group = next;
			}

			return group;
		}

		/// <summary>The tree of the folders the entries name (folder entries and the folders of the other entries).</summary>
		public static Group BuildTree(IEnumerable<Connection> connections)
		{
			var root = new Group();
			foreach (var connection in connections ?? Enumerable.Empty<Connection>())
			{
				if (connection == null)
				{
					continue;
				}

				root.GetOrAdd(connection.Group);
			}

			return root;
		}

		public override string ToString()
		{
			return Path;
		}
	}
}
