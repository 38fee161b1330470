using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Client
{
	[Register("FtpNode")]
	public class FtpNode : NSObject
	{
		#region Nested types

		public class RenameEventArgs : EventArgs
		{
			public RenameEventArgs(string newName)
			{
				NewName = newName;
			}

			public string NewName { get; }
		}

		#endregion

		#region Fields

		private readonly List<FtpNode> _children = new List<FtpNode>();
		private readonly EventHandler _refreshHandler;
		private readonly EventHandler<RenameEventArgs> _renameHandler;
		private string _name;
		private NSImage _icon;
		private bool _leaf;
		private bool _canRename;
		private string _size;
		private string _dateModified;

		#endregion

		#region Constructors

		/// <summary>A root node: its refresh handler lists the top level.</summary>
		public FtpNode(string name, string path, NSImage icon, EventHandler refreshHandler)
			: this(name, path, icon, null, refreshHandler, null)
		{
		}

		/// <summary>A folder (or container) node under the parent.</summary>
		public FtpNode(string name, string path, NSImage icon, FtpNode parent, EventHandler refreshHandler, EventHandler<RenameEventArgs> renameHandler)
		{
			_name = name;
			Path = path;
			_icon = icon;
			Parent = parent;
			_refreshHandler = refreshHandler;
			_renameHandler = renameHandler;
			RefreshOnExpand = true;
		}

		/// <summary>A file node under the parent, with its size in bytes and its date of change.</summary>
		public FtpNode(string name, string path, NSImage icon, FtpNode parent, long size, string dateModified, EventHandler refreshHandler, EventHandler<RenameEventArgs> renameHandler)
			: this(name, path, icon, parent, refreshHandler, renameHandler)
		{
			_leaf = true;
			_size = FormatManager.FormatFileSize(size);
			_dateModified = dateModified;
			RefreshOnExpand = false;
		}

		#endregion

		#region Properties

		/// <summary>The remote path of the item.</summary>
		public string Path { get; protected set; }

		/// <summary>The node that holds this one; null for a node at the top.</summary>
		public FtpNode Parent { get; set; }

		public bool IsRoot => Parent == null;

		/// <summary>Whether the children still have to be asked for when the node is expanded.</summary>
		public bool RefreshOnExpand { get; set; }

		/// <summary>The path to put on a pasteboard: a folder's ends with "/".</summary>
		public string FormattedFolderPath
		{
			get
			{
				if (Path == null || Leaf || Path.EndsWith("/", StringComparison.Ordinal))
				{
					return Path;
				}

				return Path + "/";
			}
		}

		/// <summary>The name shown. Set by an edit, it asks the rename handler to rename the remote item (the name changes with the refresh that follows); without a handler it is set.</summary>
		[Export("Name")]
		public string Name
		{
			get { return _name; }
			set
			{
				if (value == _name)
				{
					return;
				}

				if (_renameHandler != null)
				{
					if (!string.IsNullOrEmpty(value))
					{
						_renameHandler(this, new RenameEventArgs(value));
					}

					return;
				}

				WillChangeValue("Name");
				WillChangeValue("title");
				_name = value;
				DidChangeValue("title");
				DidChangeValue("Name");
			}
		}

		[Export("title")]
		public string Title
		{
			get { return Name; }
			set { Name = value; }
		}

		[Export("Icon")]
		public NSImage Icon
		{
			get { return _icon; }
			set
			{
				WillChangeValue("Icon");
				WillChangeValue("imageSelected");
				_icon = value;
				DidChangeValue("imageSelected");
				DidChangeValue("Icon");
			}
		}

		[Export("imageSelected")]
		public NSImage ImageSelected => Icon;

		/// <summary>A file, as opposed to a folder or container.</summary>
		[Export("isLeaf")]
		public bool Leaf
		{
			get { return _leaf; }
			set
			{
				WillChangeValue("isLeaf");
				_leaf = value;
				DidChangeValue("isLeaf");
			}
		}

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

		/// <summary>The size of a file, as shown.</summary>
		[Export("size")]
		public string Size => _size ?? string.Empty;

		/// <summary>The date of change of a file, as shown.</summary>
		[Export("dateModified")]
		public string DateModified => _dateModified ?? string.Empty;

		[Export("children")]
		public NSArray Children => NSArray.FromNSObjects(_children.Cast<NSObject>().ToArray());

		[Export("childrenCount")]
		public nint ChildrenCount => _children.Count;

		#endregion

		#region Methods

		/// <summary>Shows this name: through the rename handler when asked to rename, else as it is (the name put back after a failed rename).</summary>
		public void SetName(string name, bool rename)
		{
			if (rename)
			{
				Name = name;
				return;
			}

			WillChangeValue("Name");
			WillChangeValue("title");
			_name = name;
			DidChangeValue("title");
			DidChangeValue("Name");
		}

		/// <summary>Asks the refresh handler for the children again; it answers with RefreshChildren(nodes).</summary>
		public void RefreshChildren()
		{
			_refreshHandler?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Puts these nodes as the children.</summary>
		public void RefreshChildren(FtpNode[] nodes)
		{
			WillChangeValue("children");
			WillChangeValue("childrenCount");
			_children.Clear();
			if (nodes != null)
			{
				foreach (var node in nodes.Where(n => n != null))
				{
					node.Parent = this;
					_children.Add(node);
				}
			}

			RefreshOnExpand = false;
			DidChangeValue("childrenCount");
			DidChangeValue("children");
		}

		#endregion
	}
}
