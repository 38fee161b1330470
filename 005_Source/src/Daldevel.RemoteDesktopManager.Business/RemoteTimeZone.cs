// RemoteTimeZone: The time zone an inventoried computer is set to.
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteTimeZone
	{
		public string Description { get; set; }
	}
}
