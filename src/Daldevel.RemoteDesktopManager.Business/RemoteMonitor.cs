using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteMonitor
	{
		public string Name { get; set; }
	}
}
