// RemotePrinter: A printer of an inventoried computer.
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemotePrinter
	{
		public string Name { get; set; }
	}
}
