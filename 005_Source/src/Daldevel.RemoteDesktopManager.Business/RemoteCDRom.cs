// RemoteCDRom: A CD/DVD drive of an inventoried computer.
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteCDRom
	{
		public string Name { get; set; }
	}
}
