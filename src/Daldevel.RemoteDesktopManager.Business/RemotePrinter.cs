using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemotePrinter
	{
		public string Name { get; set; }
	}
}
