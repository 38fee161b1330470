using System.Collections.Generic;
using System.Linq;
using Client;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ActionManager
	{
		/// <summary>
		/// The nodes under <paramref name="node"/> (itself included) that associate the folder <paramref name="group"/>
		/// with another data source.
		/// </summary>
		private static TreeListNode[] GetNodesInGroup(ITreeListNode node, string group)
		{
			var found = new List<TreeListNode>();
			CollectNodesInGroup(node, group, found);
			return found.ToArray();
		}

		private static void CollectNodesInGroup(ITreeListNode node, string group, List<TreeListNode> found)
		{
			if (node == null)
			{
				return;
			}

			if (node is TreeListNode treeNode && treeNode.Data is AssociatedGroup associatedGroup
				&& string.Equals(associatedGroup.Group, group, System.StringComparison.OrdinalIgnoreCase))
			{
				found.Add(treeNode);
			}

			foreach (var child in node.Nodes.ToList())
			{
				CollectNodesInGroup(child, group, found);
			}
		}
	}
}
