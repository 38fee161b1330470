using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteMotherboard
	{
		public string Name { get; set; }
	}
}
