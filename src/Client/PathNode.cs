using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;

namespace Client
{
	[Register("PathNode")]
	public class PathNode : NSObject
	{
		#region Fields

		private readonly List<PathNode> _children = new List<PathNode>();
		private bool _childrenLoaded;
		private int _folderCount; // the folders come first among the children
		private string _name;
		private NSImage _icon;
		private bool _canRename;
		private bool _canRenameInCollectionView;

		#endregion

		#region Constructors

		public PathNode(string name, string path, NSImage icon)
			: this(name, path, icon, null)
		{
		}

		public PathNode(string name, string path, NSImage icon, PathNode parent)
		{
			_name = name;
			Path = path;
			_icon = icon;
			Parent = parent;
		}

		#endregion

		#region Properties

		/// <summary>The full path of the file or folder on the disk.</summary>
		public string Path { get; private set; }

		/// <summary>The folder node that holds this one; null for the root of a tree.</summary>
		public PathNode Parent { get; private set; }

		public bool IsRoot => Parent == null;

		/// <summary>A file (no children), as opposed to a folder.</summary>
		[Export("isLeaf")]
		public bool Leaf => !Directory.Exists(Path);

		/// <summary>The name shown; setting it renames the file or folder on the disk.</summary>
		[Export("RealName")]
		public string RealName
		{
			get { return _name; }
			set
			{
				if (string.IsNullOrEmpty(value) || value == _name || IsRoot)
				{
					return;
				}

				if (value.IndexOf('/') >= 0)
				{
					return;
				}

				var newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path.TrimEnd('/')) ?? "/", value);
				try
				{
					if (Directory.Exists(Path))
					{
						Directory.Move(Path, newPath);
					}
					else if (File.Exists(Path))
					{
						File.Move(Path, newPath);
					}
					else
					{
						return;
					}
				}
				catch (Exception)
				{
					return;
				}

				WillChangeValue("RealName");
				_name = value;
				Path = newPath;
				_children.Clear();
				_childrenLoaded = false;
				DidChangeValue("RealName");
			}
		}

		[Export("icon")]
		public NSImage Icon
		{
			get { return _icon; }
			set
			{
				WillChangeValue("icon");
				_icon = value;
				DidChangeValue("icon");
			}
		}

		/// <summary>Whether the name can be edited in the folder tree (set for the time of a rename).</summary>
		[Export("canRename")]
		public bool CanRename
		{
			get { return _canRename; }
			set
			{
				WillChangeValue("canRename");
				_canRename = value;
				DidChangeValue("canRename");
			}
		}

		/// <summary>Whether the name can be edited in the file collection (set for the time of a rename).</summary>
		[Export("canRenameInCollectionView")]
		public bool CanRenameInCollectionView
		{
			get { return _canRenameInCollectionView; }
			set
			{
				WillChangeValue("canRenameInCollectionView");
				_canRenameInCollectionView = value;
				DidChangeValue("canRenameInCollectionView");
			}
		}

		/// <summary>The files and folders in this folder, folders first.</summary>
		[Export("allChildren")]
		public NSArray AllChildren
		{
			get
			{
				EnsureChildren();
				return NSArray.FromNSObjects(_children.Cast<NSObject>().ToArray());
			}
		}

		/// <summary>The folders in this folder.</summary>
		[Export("folders")]
		public NSArray Folders
		{
			get
			{
				EnsureChildren();
				return NSArray.FromNSObjects(_children.Take(_folderCount).Cast<NSObject>().ToArray());
			}
		}

		#endregion

		#region Methods

		/// <summary>Reads the folder's content again from the disk, keeping the nodes of the entries still there.</summary>
		public void RefreshChildren()
		{
			WillChangeValue("allChildren");
			WillChangeValue("folders");
			LoadChildren();
			DidChangeValue("folders");
			DidChangeValue("allChildren");
		}

		private void EnsureChildren()
		{
			if (!_childrenLoaded)
			{
				LoadChildren();
			}
		}

		private void LoadChildren()
		{
			_childrenLoaded = true;

			var kept = _children.ToDictionary(c => c.Path, c => c);
			_children.Clear();
			_folderCount = 0;

			if (string.IsNullOrEmpty(Path) || !Directory.Exists(Path))
			{
				return;
			}

			string[] folders;
			string[] files;
			try
			{
				folders = Directory.GetDirectories(Path);
				files = Directory.GetFiles(Path);
			}
			catch (Exception)
			{
				return;
			}

			foreach (var folder in folders.OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
			{
				if (IsHidden(folder))
				{
					continue;
				}

				_children.Add(kept.TryGetValue(folder, out var node) ? node : new PathNode(System.IO.Path.GetFileName(folder), folder, NSImage.ImageNamed(NSImageName.Folder), this));
			}

			_folderCount = _children.Count;

			foreach (var file in files.OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
			{
				if (IsHidden(file))
				{
					continue;
				}

				_children.Add(kept.TryGetValue(file, out var node) ? node : new PathNode(System.IO.Path.GetFileName(file), file, NSWorkspace.SharedWorkspace.IconForFileType(System.IO.Path.GetExtension(file)), this));
			}
		}

		private static bool IsHidden(string path)
		{
			return System.IO.Path.GetFileName(path).StartsWith(".", StringComparison.Ordinal);
		}

		#endregion
	}
}
