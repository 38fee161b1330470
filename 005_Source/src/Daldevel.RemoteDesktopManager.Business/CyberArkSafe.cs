// CyberArkSafe: a safe of a CyberArk vault, as listed for the user to pick one: its name and description.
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
