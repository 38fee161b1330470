using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Client
{
	/// <summary>How an entry tree shows and picks its nodes.</summary>
	public enum ConnectionTreeMode
	{
		Default,
		NoSearchField,
		SingleSelection,
		Virtual
	}

	public class ConnectionTreeViewModel
	{
		public ConnectionTreeViewModel(ConnectionTreeMode mode, TreeList treeView = null)
		{
			Mode = mode;
			TreeView = treeView ?? new TreeList();
			UseOptionFilter = true;
		}

		public ConnectionTreeMode Mode { get; private set; }

		public ITreeList TreeView { get; private set; }

		/// <summary>The user's option of listing credential entries applies.</summary>
		public bool UseOptionFilter { get; set; }

		/// <summary>Fills the tree: a node per folder (its path in Tag), a node per entry (the entry in Tag), sorted by name.</summary>
		public void LoadConnectionList(Connection[] connections)
		{
			TreeView.Clear();
			var folders = new Dictionary<string, ITreeListNode>(StringComparer.OrdinalIgnoreCase);

			var sorted = (connections ?? new Connection[0])
				.Where(c => c != null)
				.OrderBy(c => c.GroupMain ?? string.Empty, StringComparer.OrdinalIgnoreCase)
				.ThenBy(c => c.Name ?? string.Empty, StringComparer.OrdinalIgnoreCase);

			foreach (var connection in sorted)
			{
				var parent = GetFolderNode(folders, connection.GroupMain);
				var node = TreeView.AppendNode(new object[] { connection.Name ?? string.Empty }, parent);
				node.Tag = connection;
			}
		}

		private ITreeListNode GetFolderNode(Dictionary<string, ITreeListNode> folders, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}

			ITreeListNode node;
			if (folders.TryGetValue(path, out node))
			{
				return node;
			}

			var separator = path.LastIndexOf('\\');
			var parent = separator > 0 ? GetFolderNode(folders, path.Substring(0, separator)) : null;
			node = TreeView.AppendNode(new object[] { path.Substring(separator + 1) }, parent);
			node.Tag = path;
			folders.Add(path, node);
			return node;
		}
	}
}
