using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class WorkspaceSplitItem
	{
		public bool Vertical { get; set; }

		public WorkspaceSplitItem First { get; set; }

		public WorkspaceSplitItem Second { get; set; }

		/// <summary>The entries of the tabs of this area, in tab order (an area that is not split).</summary>
		public Guid[] ConnectionIDs { get; set; } = new Guid[0];

		public bool IsSplit
		{
			get { return First != null || Second != null; }
		}

		/// <summary>
		/// A split whose two areas are valid, or an area with at least one entry.
		/// </summary>
		public bool IsValid()
		{
			if (IsSplit)
			{
				return First != null && Second != null && First.IsValid() && Second.IsValid();
			}

			return ConnectionIDs != null && ConnectionIDs.Any(id => id != Guid.Empty);
		}
	}
}
