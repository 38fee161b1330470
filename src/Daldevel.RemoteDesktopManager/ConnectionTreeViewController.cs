using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionTreeViewController")]
	public class ConnectionTreeViewController : BaseViewController, IConnectionSourceMac
	{
		private const string SelectedNodeExportKey = "selectedNode";

		private readonly TreeList _tree = new TreeList();
		private readonly List<ITreeListNode> _selectedNodes = new List<ITreeListNode>();
		private ConnectionTreeMode _mode = ConnectionTreeMode.Default;

		#region Constructors

		public ConnectionTreeViewController()
		{
		}

		public ConnectionTreeViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionTreeViewController(NSCoder coder) : base(coder)
		{
		}

		#endregion

		#region Properties

		/// <summary>How the tree shows its nodes; Virtual shows the folders of the CustomFolderManager.</summary>
		public ConnectionTreeMode Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		/// <summary>The folders of a view of its own, shown in virtual mode.</summary>
		public CustomFolderManager CustomFolderManager { get; set; }

		/// <summary>The context menu the tree shows (set by Initialize).</summary>
		public ConnectionRightMouseMenu RightMouseMenu { get; private set; }

		/// <summary>The nodes of the tree: folders (their path in Tag) and entries (the entry in Tag).</summary>
		public TreeList Tree
		{
			get { return _tree; }
		}

		/// <summary>The key observers watch to learn that the selected node changed.</summary>
		public string SelectedNodeKey
		{
			get { return SelectedNodeExportKey; }
		}

		/// <summary>The first selected node, or null.</summary>
		[Export(SelectedNodeExportKey)]
		public TreeListNode SelectedNode
		{
			get { return _selectedNodes.FirstOrDefault() as TreeListNode; }
		}

		/// <summary>The folder path of the selected node (the folder itself, or the folder of the selected entry); empty at the top.</summary>
		public string CurrentCustomFolder
		{
			get
			{
				var node = _selectedNodes.FirstOrDefault();
				if (node == null)
				{
					return string.Empty;
				}

				var path = node.Tag as string;
				if (path != null)
				{
					return path;
				}

				var parentPath = node.ParentNode != null ? node.ParentNode.Tag as string : null;
				return parentPath ?? string.Empty;
			}
		}

		/// <summary>A folder is selected and it holds nothing (no entry, no sub-folder).</summary>
		public bool CurrentCustomFolderIsEmpty
		{
			get
			{
				var node = _selectedNodes.FirstOrDefault();
				return node != null && node.Tag is string && (node.Nodes == null || node.Nodes.Count == 0);
			}
		}

		#endregion

		#region View

		public override void LoadView()
		{
			View = new BaseView();
		}

		/// <summary>Sets the context menu of the tree and fills it.</summary>
		public void Initialize(ConnectionRightMouseMenu rightMouseMenu)
		{
			RightMouseMenu = rightMouseMenu;
			RefreshView();
		}

		#endregion

		#region Loading

		/// <summary>Fills the tree again from the loaded entries (or the folders of the view, in virtual mode), keeping the selection.</summary>
		public void RefreshView(bool checkOnline = false)
		{
			var selectedTags = _selectedNodes.Select(n => n.Tag).ToList();

			if (Mode == ConnectionTreeMode.Virtual && CustomFolderManager != null)
			{
				LoadCustomFolders();
			}
			else
			{
				var model = new ConnectionTreeViewModel(Mode, _tree);
				model.LoadConnectionList(ConnectionManager.Connections);
			}

			var nodes = AllNodes().Where(n => selectedTags.Any(t => SameTag(t, n.Tag))).ToList();
			SetSelection(nodes);
		}

		/// <summary>Shows these entries in their folders; with <paramref name="keepSelection"/>, the selected entries stay selected.</summary>
		public void RefreshConnectionList(Connection[] connections, bool keepSelection)
		{
			var selectedTags = keepSelection ? _selectedNodes.Select(n => n.Tag).ToList() : new List<object>();

			var model = new ConnectionTreeViewModel(Mode, _tree);
			model.LoadConnectionList(connections);

			SetSelection(AllNodes().Where(n => selectedTags.Any(t => SameTag(t, n.Tag))).ToList());
		}

		private void LoadCustomFolders()
		{
			_tree.Clear();
			var folderNodes = new Dictionary<string, ITreeListNode>(StringComparer.OrdinalIgnoreCase);
			var connections = ConnectionManager.ConnectionWithSubConnections;

			foreach (var folder in (CustomFolderManager.Folders ?? new ICustomConnectionFolder[0]).OrderBy(f => f.Name, StringComparer.CurrentCultureIgnoreCase))
			{
				var folderNode = GetFolderNode(folderNodes, folder.Name);
				var ids = folder.IDs ?? new List<string>();
				foreach (var connection in connections.Where(c => ids.Contains(c.ID.ToString(), StringComparer.OrdinalIgnoreCase)).OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase))
				{
					var node = _tree.AppendNode(new object[] { connection.Name ?? string.Empty }, folderNode);
					node.Tag = connection;
				}
			}
		}

		private ITreeListNode GetFolderNode(Dictionary<string, ITreeListNode> folderNodes, string path)
		{
			path = (path ?? string.Empty).Trim('\\');
			if (path.Length == 0)
			{
				return null;
			}

			ITreeListNode node;
			if (folderNodes.TryGetValue(path, out node))
			{
				return node;
			}

			var separator = path.LastIndexOf('\\');
			var parent = separator > 0 ? GetFolderNode(folderNodes, path.Substring(0, separator)) : null;
			node = _tree.AppendNode(new object[] { path.Substring(separator + 1) }, parent);
			node.Tag = path;
			folderNodes.Add(path, node);
			return node;
		}

		private IEnumerable<ITreeListNode> AllNodes()
		{
			var pending = new Stack<ITreeListNode>(_tree.Nodes.AsEnumerable().Reverse());
			while (pending.Count > 0)
			{
				var node = pending.Pop();
				yield return node;
				if (node.Nodes != null)
				{
					foreach (var child in node.Nodes.AsEnumerable().Reverse())
					{
						pending.Push(child);
					}
				}
			}
		}

		private static bool SameTag(object a, object b)
		{
			var connectionA = a as Connection;
			var connectionB = b as Connection;
			if (connectionA != null && connectionB != null)
			{
				return connectionA.ID == connectionB.ID;
			}

			var pathA = a as string;
			var pathB = b as string;
			return pathA != null && pathB != null && string.Equals(pathA, pathB, StringComparison.OrdinalIgnoreCase);
		}

		#endregion

		#region Selection

		private void SetSelection(IEnumerable<ITreeListNode> nodes)
		{
			WillChangeValue(SelectedNodeExportKey);
			WillChangeValue("ConnectionModel");
			foreach (var node in _selectedNodes.OfType<TreeListNode>())
			{
				node.Selected = false;
			}

			_selectedNodes.Clear();
			_selectedNodes.AddRange(nodes.Where(n => n != null).Distinct());
			foreach (var node in _selectedNodes.OfType<TreeListNode>())
			{
				node.Selected = true;
			}

			DidChangeValue("ConnectionModel");
			DidChangeValue(SelectedNodeExportKey);
		}

		public void SelectConnection(Connection connection, bool extendSelection = false)
		{
			var nodes = connection == null ? new List<ITreeListNode>() : AllNodes().Where(n => SameTag(n.Tag, connection)).Take(1).ToList();
			SetSelection(extendSelection ? _selectedNodes.Concat(nodes).ToList() : nodes);
		}

		public void SelectConnections(Connection[] connections)
		{
			var ids = new HashSet<Guid>((connections ?? new Connection[0]).Where(c => c != null).Select(c => c.ID));
			SetSelection(AllNodes().Where(n => n.Tag is Connection && ids.Contains(((Connection)n.Tag).ID)).ToList());
		}

		/// <summary>Selects the node after the selected one (the first when none is); past the last, back to the first with <paramref name="wrap"/>.</summary>
		public void SelectNext(bool wrap, NSWindow window)
		{
			MoveSelection(1, wrap, window);
		}

		/// <summary>Selects the node before the selected one (the last when none is); before the first, to the last with <paramref name="wrap"/>.</summary>
		public void SelectPrevious(bool wrap, NSWindow window)
		{
			MoveSelection(-1, wrap, window);
		}

		private void MoveSelection(int step, bool wrap, NSWindow window)
		{
			var nodes = AllNodes().ToList();
			if (nodes.Count == 0)
			{
				return;
			}

			var current = _selectedNodes.Count > 0 ? nodes.IndexOf(_selectedNodes[_selectedNodes.Count - 1]) : -1;
			var next = current < 0 ? (step > 0 ? 0 : nodes.Count - 1) : current + step;
			if (next < 0 || next >= nodes.Count)
			{
				if (!wrap)
				{
					return;
				}

				next = (next + nodes.Count) % nodes.Count;
			}

			SetSelection(new[] { nodes[next] });
			if (window != null && View != null)
			{
				window.MakeFirstResponder(View);
			}
		}

		public void SelectGroup(string groupName, ConnectionRootType connectionRootType = ConnectionRootType.Navigation)
		{
			SetSelection(AllNodes().Where(n => SameTag(n.Tag, (groupName ?? string.Empty).Trim('\\'))).Take(1).ToList());
		}

		#endregion

		#region IConnectionSource

		public Connection CurrentConnection
		{
			get { return CurrentConnections.FirstOrDefault(); }
		}

		public Connection[] CurrentConnections
		{
			get { return _selectedNodes.Select(n => n.Tag).OfType<Connection>().ToArray(); }
		}

		public Connection[] CurrentConnectionsWithGroups
		{
			get { return CurrentConnections; }
		}

		public Connection CurrentConnectionWithGroup
		{
			get { return CurrentConnection; }
		}

		public Connection CurrentFocusedConnection
		{
			get { return CurrentConnection; }
		}

		/// <summary>The model of the selected entry, as the detail panes bind it; null when none is selected.</summary>
		[Export("ConnectionModel")]
		public Client.Scaffolds.ConnectionModel ConnectionModel
		{
			get { return CurrentConnection == null ? null : new Client.Scaffolds.ConnectionModel(CurrentConnection); }
		}

		/// <summary>The tree's folders are not entries of the data source: no folder entry is ever current.</summary>
		public Connection CurrentGroupConnection
		{
			get { return null; }
		}

		public string CurrentGroup
		{
			get
			{
				var connection = CurrentConnection;
				return connection != null ? connection.GroupMain : CurrentCustomFolder;
			}
		}

		public bool IsGroupSelected
		{
			get { return _selectedNodes.Any(n => n.Tag is string); }
		}

		public bool IsConnectionRootSelected
		{
			get { return false; }
		}

		public ConnectionRootType RootType
		{
			get { return ConnectionRootType.Navigation; }
		}

		/// <summary>The tree has no in-place editing; an entry is renamed in its properties.</summary>
		public void BeginRename()
		{
		}

		public void NotifyCurrentConnectionListChanged()
		{
			RefreshView();
		}

		#endregion
	}
}
