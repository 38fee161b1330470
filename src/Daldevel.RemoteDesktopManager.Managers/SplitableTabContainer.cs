using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class SplitableTabContainer
	{
		private readonly List<IFormConnectionContainer> tabs = new List<IFormConnectionContainer>();

		/// <summary>An area that holds tabs.</summary>
		public SplitableTabContainer(IEnumerable<IFormConnectionContainer> tabs)
		{
			if (tabs != null)
			{
				this.tabs.AddRange(tabs.Where(t => t != null));
			}
		}

		/// <summary>A split of two areas.</summary>
		public SplitableTabContainer(SplitableTabContainer first, SplitableTabContainer second, bool vertical)
		{
			First = first;
			Second = second;
			Vertical = vertical;
		}

		public SplitableTabContainer First { get; private set; }

		public SplitableTabContainer Second { get; private set; }

		public bool Vertical { get; private set; }

		public IList<IFormConnectionContainer> Tabs
		{
			get { return tabs; }
		}

		/// <summary>
		/// The layout to save in a workspace: the same tree, each tab given by its entry.
		/// </summary>
		public WorkspaceSplitItem ToWorkspaceSplitItem()
		{
			if (First != null || Second != null)
			{
				return new WorkspaceSplitItem
				{
					Vertical = Vertical,
					First = First != null ? First.ToWorkspaceSplitItem() : null,
					Second = Second != null ? Second.ToWorkspaceSplitItem() : null,
				};
			}

			return new WorkspaceSplitItem
			{
				ConnectionIDs = tabs.Where(t => t.Connection != null).Select(t => t.Connection.ID).ToArray(),
			};
		}
	}
}
