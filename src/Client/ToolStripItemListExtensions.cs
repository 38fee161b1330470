using System.Collections.Generic;

namespace Client
{
	public static class ToolStripItemListExtensions
	{
		public static void AddRange(this List<IToolStripMenuItem> items, params IToolStripMenuItem[] added)
		{
			items.AddRange((IEnumerable<IToolStripMenuItem>)added);
		}
	}
}
