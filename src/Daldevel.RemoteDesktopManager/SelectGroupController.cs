using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register(nameof(SelectGroupController))]
	public class SelectGroupController : BaseViewController
	{
		#region Fields

		private readonly TreeList _groupTree = new TreeList();

		private TreeListNode _rootNode;

		private string _initialGroup = string.Empty;

		private TreeListNode[] _selectedNodes = new TreeListNode[0];

		#endregion

		#region Constructors

		public SelectGroupController()
			: base("SelectGroupView", NSBundle.MainBundle)
		{
		}

		public SelectGroupController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectGroupController(NSCoder coder)
			: base(coder)
		{
		}

		#endregion

		#region Outlets

		[Outlet]
		private NSOutlineView ovGroups { get; set; }

		[Outlet]
		private NSTreeController tcGroups { get; set; }

		#endregion

		#region Properties

		/// <summary>The folders holding credential entries are listed.</summary>
		public bool ShowCredentialGroup { get; set; }

		/// <summary>The folders of the sessions (the folder entries and the folders of the other entries) are listed.</summary>
		public bool ShowSessionGroup { get; set; } = true;

		/// <summary>More than one folder may be picked.</summary>
		public bool AllowsMultipleSelection { get; set; }

		/// <summary>The picked nodes (the root node stands for no folder: its ParentNode is null, its Tag empty).</summary>
		public TreeListNode[] SelectedNodes
		{
			get
			{
				return _selectedNodes;
			}
		}

		/// <summary>The path of the first picked folder; empty for the root.</summary>
		public string CurrentGroup
		{
			get
			{
				var node = _selectedNodes.FirstOrDefault();
				return node != null ? node.Tag as string ?? string.Empty : _initialGroup;
			}
		}

		/// <summary>The tree of the folders, for the tree controller's content.</summary>
		[Export("arrangedObjects")]
		public TreeList ArrangedObjects
		{
			get
			{
				return _groupTree;
			}
		}

		#endregion

		#region Methods

		public void LoadConnectionList(Connection[] connections)
		{
			LoadConnectionList(string.Empty, connections);
		}

		/// <summary>Lists the folders of <paramref name="connections"/> and picks <paramref name="group"/> (the root when empty).</summary>
		public void LoadConnectionList(string group, Connection[] connections)
		{
			_initialGroup = group ?? string.Empty;

			var paths = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (var connection in (connections ?? new Connection[0]).Where(c => c != null))
			{
				var isCredential = connection.ConnectionType == ConnectionType.Credential;
				var isFolder = connection.ConnectionType == ConnectionType.Group;

				if ((isFolder && (ShowSessionGroup || ShowCredentialGroup))
					|| (isCredential && ShowCredentialGroup)
					|| (!isCredential && !isFolder && ShowSessionGroup))
				{
					foreach (var path in SplitGroups(connection.Group))
					{
						AddWithParents(paths, path);
					}
				}
			}

			_groupTree.Clear();
			_rootNode = (TreeListNode)_groupTree.AppendNode(new object[] { UIResources.SelectGroupController_Root }, null);
			_rootNode.Tag = string.Empty;

			var nodes = new Dictionary<string, TreeListNode>(StringComparer.OrdinalIgnoreCase);
			foreach (var path in paths)
			{
				var separator = path.LastIndexOf('\\');
				TreeListNode parent;
				if (separator <= 0 || !nodes.TryGetValue(path.Substring(0, separator), out parent))
				{
					parent = _rootNode;
				}

				var node = (TreeListNode)_groupTree.AppendNode(new object[] { path.Substring(separator + 1) }, parent);
				node.Tag = path;
				nodes[path] = node;
			}

			TreeListNode initial;
			_selectedNodes = new[] { nodes.TryGetValue(_initialGroup, out initial) ? initial : _rootNode };

			if (tcGroups != null)
			{
				ShowTree();
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			ovGroups.AllowsMultipleSelection = AllowsMultipleSelection;
			tcGroups.ChildrenKeyPath = "Children";
			tcGroups.LeafKeyPath = "IsLeaf";
			var name = new NSTableColumn("Text");
			ovGroups.AddColumn(name);
			name.Bind("value", tcGroups, "arrangedObjects.Text", ObjectHelper.NSDictionaryEmpty);
			ovGroups.Bind("content", tcGroups, "arrangedObjects", ObjectHelper.NSDictionaryEmpty);
			ovGroups.Bind("selectionIndexPaths", tcGroups, "selectionIndexPaths", ObjectHelper.NSDictionaryEmpty);
			ShowTree();
		}

		public override bool OnBeforeOKClick()
		{
			if (tcGroups != null)
			{
				var picked = tcGroups.SelectedObjects.OfType<TreeListNode>().ToArray();
				if (!AllowsMultipleSelection && picked.Length > 1)
				{
					picked = picked.Take(1).ToArray();
				}

				_selectedNodes = picked;
			}

			return base.OnBeforeOKClick();
		}

		private void ShowTree()
		{
			WillChangeValue("arrangedObjects");
			tcGroups.Content = _groupTree.Children;
			DidChangeValue("arrangedObjects");

			ovGroups.ExpandAll();
			tcGroups.SetSelectionIndexPaths(_selectedNodes.Select(IndexPathOf).ToArray());
		}

		private static NSIndexPath IndexPathOf(TreeListNode node)
		{
			var indexes = new List<nuint>();
			for (ITreeListNode current = node; current != null; current = current.ParentNode)
			{
				var siblings = current.ParentNode != null ? current.ParentNode.Nodes : null;
				indexes.Insert(0, (nuint)(siblings != null ? siblings.IndexOf(current) : 0));
			}

			return NSIndexPath.FromIndexes(indexes.ToArray());
		}

		private static IEnumerable<string> SplitGroups(string group)
		{
			return (group ?? string.Empty)
				.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(g => g.Trim().Trim('\\'))
				.Where(g => g.Length > 0);
		}

		private static void AddWithParents(SortedSet<string> paths, string path)
		{
			for (var separator = path.IndexOf('\\'); separator > 0; separator = path.IndexOf('\\', separator + 1))
			{
				paths.Add(path.Substring(0, separator));
			}

			paths.Add(path);
		}

		#endregion
	}
}
