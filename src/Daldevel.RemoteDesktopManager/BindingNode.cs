using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BindingNode")]
	public class BindingNode : NSObject
	{
		public BindingNode(string text, NSObject contentObject, int imageIndex = -1)
		{
			Text = new NSString(text ?? string.Empty);
			ContentObject = contentObject;
			ImageIndex = imageIndex;
			Children = new List<BindingNode>();
		}

		[Export("text")]
		public NSString Text { get; set; }

		[Export("imageIndex")]
		public int ImageIndex { get; set; }

		/// <summary>What the node stands for.</summary>
		public NSObject ContentObject { get; set; }

		public List<BindingNode> Children { get; private set; }

		[Export("children")]
		public NSArray ChildNodes
		{
			get { return NSArray.FromNSObjects(Children.Cast<NSObject>().ToArray()); }
		}

		[Export("isLeaf")]
		public bool IsLeaf
		{
			get { return Children.Count == 0; }
		}

		public T GetContentObject<T>() where T : class
		{
			return ContentObject as T;
		}

		public override string ToString()
		{
			return Text?.ToString() ?? string.Empty;
		}
	}
}
