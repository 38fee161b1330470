using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteVideo
	{
		public string Name { get; set; }

		public string AdapterRam { get; set; }
	}
}
