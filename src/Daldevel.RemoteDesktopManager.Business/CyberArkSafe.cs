using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class CyberArkSafe
	{
		public string SafeName { get; set; }

		public string Description { get; set; }
	}
}
