using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace Client
{
	public interface ITreeListNode
	{
		object Tag { get; set; }

		ITreeListNode ParentNode { get; }

		TreeListNodes Nodes { get; }

		int ImageIndex { get; set; }

		int SelectImageIndex { get; set; }

		object GetValue(int column);

		void SetValue(int column, object value);
	}

	public interface ITreeList
	{
		TreeListNodes Nodes { get; }

		ITreeListNode AppendNode(object[] values, ITreeListNode parentNode);

		void Clear();
	}

	/// <summary>The child nodes of a tree or of a node.</summary>
	public class TreeListNodes : List<ITreeListNode>
	{
		private readonly TreeListNode _owner;

		public TreeListNodes(TreeListNode owner)
		{
			_owner = owner;
		}

		/// <summary>The nodes of the collection, in order.</summary>
		public List<ITreeListNode> Nodes
		{
			get { return this; }
		}

		/// <summary>Adds a new node with these column values under <paramref name="parentNode"/> (this collection's owner when null).</summary>
		public ITreeListNode AppendNode(object[] values, ITreeListNode parentNode)
		{
			var parent = parentNode as TreeListNode ?? _owner;
			var node = new TreeListNode(values);

			if (parent != null)
			{
				parent.AddChild(node);
			}
			else
			{
				Add(node);
			}

			return node;
		}
	}

	public class TreeList : NSObject, ITreeList
	{
		#region Constructors

		public TreeList()
		{
			Nodes = new TreeListNodes(null);
		}

		#endregion

		#region Properties

		public TreeListNodes Nodes { get; private set; }

		/// <summary>The root nodes, for an NSTreeController's content.</summary>
		[Export("Children")]
		public NSArray Children
		{
			get
			{
				return NSArray.FromNSObjects(Nodes.OfType<NSObject>().ToArray());
			}
		}

		/// <summary>The root nodes, as a tree controller's content.</summary>
		public NSArray TreeNodes
		{
			get
			{
				return Children;
			}
		}

		#endregion

		#region Methods

		public ITreeListNode AppendNode(object[] values, ITreeListNode parentNode)
		{
			if (parentNode is TreeListNode parent)
			{
				return parent.Nodes.AppendNode(values, parent);
			}

			WillChangeValue("Children");
			var node = new TreeListNode(values);
			Nodes.Add(node);
			DidChangeValue("Children");

			return node;
		}

		public void Clear()
		{
			WillChangeValue("Children");
			Nodes.Clear();
			DidChangeValue("Children");
		}

		#endregion
	}

	public class TreeListNode : NSObject, ITreeListNode
	{
		#region Fields

		private readonly List<object> _values;

		#endregion

		#region Constructors

		public TreeListNode()
			: this(null)
		{
		}

		public TreeListNode(object[] values)
		{
			_values = values != null ? values.ToList() : new List<object>();
			Nodes = new TreeListNodes(this);
		}

		#endregion

		#region Properties

		public object Tag { get; set; }

		/// <summary>The object the node shows (an entry, a folder's association...): its tag.</summary>
		public object Data
		{
			get { return Tag; }
			set { Tag = value; }
		}

		public ITreeListNode ParentNode { get; private set; }

		public TreeListNodes Nodes { get; private set; }

		public int ImageIndex { get; set; }

		public int SelectImageIndex { get; set; }

		/// <summary>The first column's value, as text.</summary>
		[Export("Text")]
		public string Text
		{
			get
			{
				return GetValue(0)?.ToString() ?? string.Empty;
			}
			set
			{
				SetValue(0, value);
			}
		}

		/// <summary>The name shown for the node: its text.</summary>
		[Export("name")]
		public string Name
		{
			get
			{
				return Text;
			}
		}

		[Export("Children")]
		public NSArray Children
		{
			get
			{
				return NSArray.FromNSObjects(Nodes.OfType<NSObject>().ToArray());
			}
		}

		/// <summary>The text and the image index that an entry tree's cell shows.</summary>
		[Export("title")]
		public string Title => Text;

		[Export("icon")]
		public int Icon => ImageIndex;

		[Export("IsLeaf")]
		public bool IsLeaf
		{
			get
			{
				return Nodes.Count == 0;
			}
		}

		/// <summary>Has no child node.</summary>
		public bool Leaf
		{
			get
			{
				return IsLeaf;
			}
		}

		private bool _selected;

		/// <summary>The node's check box is ticked.</summary>
		[Export("Selected")]
		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				WillChangeValue("Selected");
				_selected = value;
				DidChangeValue("Selected");
			}
		}

		#endregion

		#region Methods

		public object GetValue(int column)
		{
			return column >= 0 && column < _values.Count ? _values[column] : null;
		}

		public void SetValue(int column, object value)
		{
			if (column < 0)
			{
				return;
			}

			if (column == 0)
			{
				WillChangeValue("Text");
			}

			while (_values.Count <= column)
			{
				_values.Add(null);
			}

			_values[column] = value;

			if (column == 0)
			{
				DidChangeValue("Text");
			}
		}

		internal void AddChild(TreeListNode node)
		{
			WillChangeValue("Children");
			node.ParentNode = this;
			Nodes.Add(node);
			DidChangeValue("Children");
		}

		#endregion
	}
}
