using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("TreeNode")]
	public class TreeNode : NSObject
	{
		public TreeNode(string text)
		{
			Text = text;
			Children = new List<TreeNode>();
		}

		public TreeNode(NSString text)
			: this(text?.ToString())
		{
		}

		[Export("Text")]
		public string Text { get; set; }

		public Core.Graphics.IImage Image { get; set; }

		public Core.Graphics.IImage SelectedImage { get; set; }

		/// <summary>What the node stands for (a tab index, a section).</summary>
		public NSObject ContentObject { get; set; }

		public List<TreeNode> Children { get; private set; }

		[Export("ChildNodes")]
		public NSArray ChildNodes
		{
			get { return NSArray.FromNSObjects(Children.Cast<NSObject>().ToArray()); }
		}

		[Export("IsLeaf")]
		public bool IsLeaf
		{
			get { return Children.Count == 0; }
		}

		public T GetContentObject<T>() where T : class
		{
			return ContentObject as T;
		}
	}
}
