using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteCDRom
	{
		public string Name { get; set; }
	}
}
