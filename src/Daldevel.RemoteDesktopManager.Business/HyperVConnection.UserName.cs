using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class HyperVConnection
	{
		/// <summary>The user name the Hyper-V host is reached with; empty to use the entry's credentials.</summary>
		public string UserName { get; set; } = string.Empty;
	}
}
