using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using CoreGraphics;
using Daldevel;
using Daldevel.RemoteDesktopManager;
using Foundation;

namespace Client
{
	[Register("FileExplorerView")]
	public class FileExplorerView : NSView
	{
		#region Fields

		private readonly Controls.RDMOutlineView _outlineView = new Controls.RDMOutlineView();
		private readonly List<string> _dragTypes = new List<string>();
		private PathNode _rootNode;

		#endregion

		#region Constructors

		public FileExplorerView()
		{
			Setup();
		}

		public FileExplorerView(CGRect frame)
			: base(frame)
		{
			Setup();
		}

		public FileExplorerView(IntPtr handle)
			: base(handle)
		{
			Setup();
		}

		[Export("initWithCoder:")]
		public FileExplorerView(NSCoder coder)
			: base(coder)
		{
			Setup();
		}

		#endregion

		#region Events

		/// <summary>Asked before a paste: true when the pasteboard holds items of the holding explorer (remote items).</summary>
		public event Func<bool> CanPasteFromOutside;

		/// <summary>Remote items to paste into the local folder.</summary>
		public event Action<PathNode> PasteFromOutside;

		/// <summary>Items of another type than the local paths dropped on the local folder; true when taken.</summary>
		public event Func<NSDraggingInfo, PathNode, bool> OnDragDrop;

		/// <summary>The operation a drop of items of another type than the local paths would do.</summary>
		public event Func<NSDraggingInfo, NSDragOperation> OnValidateDrop;

		#endregion

		#region Properties

		/// <summary>The pasteboard type of the local paths copied in the view.</summary>
		public string PasteboardType => MyUTTypes.UTTypeIdentifier + ".fileexplorer.paths";

		/// <summary>The drag type of the local paths dragged from the view.</summary>
		public string DragUTI => MyUTTypes.UTTypeIdentifier + ".fileexplorer.drag";

		/// <summary>The folder node shown as selected.</summary>
		public PathNode CurrentNode { get; private set; }

		private PathNode SelectedNode => _outlineView.SelectedRow >= 0 ? _outlineView.ItemAtRow(_outlineView.SelectedRow) as PathNode : null;

		#endregion

		#region Methods

		private void Setup()
		{
			_rootNode = new PathNode("/", "/", NSImage.ImageNamed(NSImageName.Folder));
			_dragTypes.Add(DragUTI);

			_outlineView.DataSource = new FileExplorerDataSource(this);
			_outlineView.RegisterForDraggedTypes(_dragTypes.ToArray());
			_outlineView.SetCopyAction(sender => Copy(), () => SelectedNode != null && !SelectedNode.IsRoot);
			_outlineView.SetPasteAction(sender => Paste(SelectedNode ?? CurrentNode), CanPaste);
			AddSubview(_outlineView);
		}

		/// <summary>Also accepts drops of these types (the holding explorer's remote items).</summary>
		public void RegisterForMoreDragTypes(string[] types)
		{
			if (types == null)
			{
				return;
			}

			_dragTypes.AddRange(types.Where(t => !_dragTypes.Contains(t)));
			_outlineView.RegisterForDraggedTypes(_dragTypes.ToArray());
		}

		/// <summary>Shows the folder: expands the tree down to it and selects it.</summary>
		public void SetPath(string path, bool expand)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
			{
				return;
			}

			_outlineView.ReloadData();

			PathNode node = _rootNode;
			var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			var current = string.Empty;
			foreach (var part in parts)
			{
				current += "/" + part;
				_outlineView.ExpandItem(node);
				var child = node.Folders.ToManagedArray<PathNode>().FirstOrDefault(n => n.Path == current);
				if (child == null)
				{
					break;
				}

				node = child;
			}

			if (expand)
			{
				_outlineView.ExpandItem(node);
			}

			var row = _outlineView.RowForItem(node);
			if (row >= 0)
			{
				_outlineView.SelectRow(row, false);
				_outlineView.ScrollRowToVisible(row);
			}

			CurrentNode = node;
		}

		/// <summary>The node of a path already read in the tree, or null.</summary>
		public PathNode GetNodeFromPath(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}

			if (path == "/")
			{
				return _rootNode;
			}

			var node = _rootNode;
			var current = string.Empty;
			foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				current += "/" + part;
				node = node.AllChildren.ToManagedArray<PathNode>().FirstOrDefault(n => n.Path == current);
				if (node == null)
				{
					return null;
				}
			}

			return node;
		}

		private void Copy()
		{
			var node = SelectedNode;
			if (node == null || node.IsRoot)
			{
				return;
			}

			FileHelper.CopyPaths(new[] { node.Path }, PasteboardType);
		}

		private bool CanPaste()
		{
			return (CanPasteFromOutside?.Invoke() ?? false) || FileHelper.GetPathsFromPasteboard(PasteboardType) != null;
		}

		private void Paste(PathNode node)
		{
			if (node == null)
			{
				return;
			}

			if (node.Leaf)
			{
				node = node.Parent;
			}

			if (node == null)
			{
				return;
			}

			if (CanPasteFromOutside?.Invoke() ?? false)
			{
				PasteFromOutside?.Invoke(node);
				return;
			}

			CopyInto(node, FileHelper.GetPathsFromPasteboard(PasteboardType), false);
		}

		private void CopyInto(PathNode node, string[] paths, bool move)
		{
			if (paths == null)
			{
				return;
			}

			foreach (var path in paths.Select(p => p.TrimEnd('/')))
			{
				var destination = Path.Combine(node.Path, Path.GetFileName(path));
				if (destination == path || File.Exists(destination) || Directory.Exists(destination))
				{
					continue;
				}

				NSError error;
				if (move)
				{
					NSFileManager.DefaultManager.Move(path, destination, out error);
					GetNodeFromPath(Path.GetDirectoryName(path))?.RefreshChildren();
				}
				else
				{
					NSFileManager.DefaultManager.Copy(path, destination, out error);
				}

				if (error != null)
				{
					Kernel.UIService.ShowErrorMessage(error.LocalizedFailureReason, error.LocalizedDescription, Window.ToIWindow(), false);
				}
			}

			node.RefreshChildren();
			_outlineView.ReloadData();
		}

		#endregion

		#region Nested types

		private class FileExplorerDataSource : NSOutlineViewDataSource
		{
			private readonly FileExplorerView _view;

			public FileExplorerDataSource(FileExplorerView view)
			{
				_view = view;
			}

			private PathNode NodeOf(NSObject item) => item as PathNode ?? (item == null ? null : _view._rootNode);

			public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
			{
				return item == null ? 1 : (nint)(NodeOf(item)?.AllChildren.Count ?? 0);
			}

			public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
			{
				if (item == null)
				{
					return _view._rootNode;
				}

				return NodeOf(item).AllChildren.GetItem<PathNode>((nuint)childIndex);
			}

			public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
			{
				var node = NodeOf(item);
				return node != null && !node.Leaf;
			}

			public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
			{
				return new NSString(NodeOf(item)?.RealName ?? string.Empty);
			}

			public override bool OutlineViewwriteItemstoPasteboard(NSOutlineView outlineView, NSArray items, NSPasteboard pboard)
			{
				var nodes = items.ToManagedArray<PathNode>();
				if (nodes == null || nodes.Length == 0 || nodes.Any(n => n.IsRoot))
				{
					return false;
				}

				var paths = NSArray.FromObjects(nodes.Select(n => (object)n.Path).ToArray());
				pboard.DeclareTypes(new[] { _view.DragUTI }, null);
				return pboard.SetDataForType(NSKeyedArchiver.ArchivedDataWithRootObject(paths), _view.DragUTI);
			}

			public override NSDragOperation ValidateDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
			{
				var node = NodeOf(item);
				if (node == null || node.Leaf || info?.DraggingPasteboard == null)
				{
					return NSDragOperation.None;
				}

				if (info.DraggingPasteboard.GetDataForType(_view.DragUTI) != null)
				{
					return NSDragOperation.Move;
				}

				return _view.OnValidateDrop?.Invoke(info) ?? NSDragOperation.None;
			}

			public override bool AcceptDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
			{
				var node = NodeOf(item);
				if (node == null || node.Leaf || info?.DraggingPasteboard == null)
				{
					return false;
				}

				var data = info.DraggingPasteboard.GetDataForType(_view.DragUTI);
				if (data != null)
				{
					var paths = (NSKeyedUnarchiver.UnarchiveObject(data) as NSArray)?.ToManagedArray<NSString>().Select(p => p.ToString()).ToArray();
					_view.CopyInto(node, paths, true);
					return true;
				}

				return _view.OnDragDrop?.Invoke(info, node) ?? false;
			}
		}

		#endregion
	}
}
