using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Foundation;

namespace Client
{
	/// <summary>
	/// A row of a list that stands for something (an entry, a folder name): the thing is its Tag.
	/// </summary>
	public interface ITagNode
	{
		object Tag { get; }
	}

	/// <summary>
	/// The text of one cell of a row, in the column named by its key.
	/// </summary>
	public class ListSubItem : NSObject
	{
		public ListSubItem(string text)
		{
			Text = text ?? string.Empty;
		}

		[Export("Text")]
		public string Text { get; set; }
	}

	/// <summary>
	/// A row of the list: its text (editable in place), image index, the cells of the other columns and what it stands for.
	/// </summary>
	public class ListItem : NSObject, ITagNode
	{
		private readonly NSMutableDictionary subItems = new NSMutableDictionary();
		private string text;

		public ListItem(string text, object tag, int image)
		{
			this.text = text ?? string.Empty;
			Tag = tag;
			Image = image;
		}

		/// <summary>
		/// Raised when the row's text is changed through the list (in-place rename).
		/// </summary>
		public event EventHandler TextChanged;

		[Export("Text")]
		public string Text
		{
			get { return text; }
			set
			{
				if (text == value)
				{
					return;
				}

				WillChangeValue("Text");
				text = value;
				DidChangeValue("Text");
				TextChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		[Export("Image")]
		public int Image { get; set; }

		/// <summary>
		/// The row itself, as the navigation's columns bind it (arrangedObjects.FirstObject.Text, .Image, .SubItems).
		/// </summary>
		[Export("FirstObject")]
		public ListItem FirstObject
		{
			get { return this; }
		}

		[Export("SubItems")]
		public NSDictionary SubItems
		{
			get { return subItems; }
		}

		public object Tag { get; private set; }

		[Export("children")]
		public NSObject[] Children
		{
			get { return new NSObject[0]; }
		}

		[Export("isLeaf")]
		public bool IsLeaf
		{
			get { return true; }
		}

		public void SetSubItem(string columnName, string value)
		{
			subItems[(NSString)columnName] = new ListSubItem(value);
		}
	}

	/// <summary>
	/// A folder of the grouped list: its name and the rows in it.
	/// </summary>
	public class ListGroup : NSObject, ITagNode
	{
		private readonly List<ListItem> items = new List<ListItem>();

		public ListGroup(string name)
		{
			Name = name ?? string.Empty;
		}

		[Export("Text")]
		public string Name { get; private set; }

		public object Tag
		{
			get { return Name; }
		}

		public List<ListItem> Items
		{
			get { return items; }
		}

		[Export("children")]
		public NSObject[] Children
		{
			get { return items.Cast<NSObject>().ToArray(); }
		}

		[Export("isLeaf")]
		public bool IsLeaf
		{
			get { return false; }
		}
	}

	/// <summary>
	/// The rows the list shows at its top level (folders when grouped, else the rows themselves).
	/// </summary>
	public class List : NSObject
	{
		private readonly List<ITagNode> nodes = new List<ITagNode>();

		public List<ITagNode> Nodes
		{
			get { return nodes; }
		}

		/// <summary>
		/// The rows become these; those bound to the list's arranged objects are told.
		/// </summary>
		public void Load(IEnumerable<ITagNode> newNodes)
		{
			WillChangeValue("arrangedObjects");
			nodes.Clear();
			nodes.AddRange(newNodes);
			DidChangeValue("arrangedObjects");
		}

		[Export("arrangedObjects")]
		public NSObject[] ArrangedObjects
		{
			get { return nodes.Cast<NSObject>().ToArray(); }
		}

		[Export("count")]
		public int Count
		{
			get { return nodes.Count; }
		}

		/// <summary>
		/// Every row, those in folders included.
		/// </summary>
		public IEnumerable<ListItem> AllItems
		{
			get
			{
				foreach (var node in nodes)
				{
					var group = node as ListGroup;
					if (group != null)
					{
						foreach (var item in group.Items)
						{
							yield return item;
						}
					}
					else if (node is ListItem)
					{
						yield return (ListItem)node;
					}
				}
			}
		}
	}

	/// <summary>
	/// A row of the list was renamed in place; Cancel when the new name was refused.
	/// </summary>
	public class RenameListItemEventArgs : CancelEventArgs
	{
		public RenameListItemEventArgs(object listItem, string oldText)
		{
			ListItem = listItem;
			OldText = oldText;
		}

		public object ListItem { get; private set; }

		public string OldText { get; private set; }
	}
}
