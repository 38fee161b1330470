using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteTimeZone
	{
		public string Description { get; set; }
	}
}
