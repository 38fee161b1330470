using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteUserAccount
	{
		public string Name { get; set; }
	}
}
