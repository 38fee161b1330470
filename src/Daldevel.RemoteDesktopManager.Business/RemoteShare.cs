using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteShare
	{
		public string Name { get; set; }
	}
}
