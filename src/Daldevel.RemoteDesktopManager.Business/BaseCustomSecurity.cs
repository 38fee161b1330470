namespace Daldevel.RemoteDesktopManager.Business
{
	using System;

	[Serializable]
	public class BaseCustomSecurity
	{
		/// <summary>The user may see the logs of every user (the global logs), not only his own.</summary>
		public bool CanViewGlobalLogs { get; set; }
	}
}
