using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class Workspace
	{
		public Workspace()
		{
		}

		public Workspace(WorkspaceSplitItem root)
		{
			Root = root;
		}

		public string Name { get; set; }

		public WorkspaceSplitItem Root { get; set; }
	}
}
